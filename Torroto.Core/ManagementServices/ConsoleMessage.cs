namespace Torroto.Core.ManagementServices
{
    /// <summary>
    /// A message from the service to a console: MessageCode 0 is a message for the user,
    /// MessageText; any other code is a control message about ObjectID, for example 100 resets
    /// the cloud restore tab of that task.
    /// </summary>
    public class ConsoleMessage
    {
        public string MessageID { get; set; }

        public int MessageCode { get; set; }

        public string ObjectID { get; set; }

        public string MessageText { get; set; }
    }
}
