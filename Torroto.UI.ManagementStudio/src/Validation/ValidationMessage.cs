/*
 * Carries one validation message's text, the object it concerns and its type.
 */
namespace Torroto.UI.ManagementStudio.Validation
{
    public class ValidationMessage
    {
        public string Message { get; set; }
        public string ObjectName { get; set; }
        public ValidationMessageTypeEnum MessageType { get; set; }


    }
}
