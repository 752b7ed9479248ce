/*
 * Reply of GetConsoleMessages: the messages for the requested destination.
 */
using System.Collections.Generic;

namespace Torroto.Core.ManagementServices
{
    public class GetConsoleMessagesOutput
    {
        public List<ConsoleMessage> Messages { get; set; }
    }
}
