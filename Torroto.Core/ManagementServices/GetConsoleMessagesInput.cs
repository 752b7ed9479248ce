/*
 * Request for GetConsoleMessages, naming which destination's messages to return.
 */
namespace Torroto.Core.ManagementServices
{
    public class GetConsoleMessagesInput
    {
        public ConsoleMessageDestination Destination { get; set; }
    }
}
