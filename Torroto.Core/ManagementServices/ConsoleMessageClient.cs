using System.Collections.Generic;

namespace Torroto.Core.ManagementServices
{
    /// <summary>
    /// Polls a console message service for one destination and queues what arrives, user
    /// messages apart from control messages. Each fetched message is dismissed at the service so
    /// it is delivered once.
    /// </summary>
    public class ConsoleMessageClient
    {
        private readonly ConsoleMessageDestination destination;
        private readonly IConsoleMessageService service;
        private readonly Queue<ConsoleMessage> userMessages = new Queue<ConsoleMessage>();
        private readonly Queue<ConsoleMessage> controlMessages = new Queue<ConsoleMessage>();

        public ConsoleMessageClient(ConsoleMessageDestination destination, IConsoleMessageService service)
        {
            this.destination = destination;
            this.service = service;
        }

        public void GetNewMessages()
        {
            GetConsoleMessagesOutput output = service.GetConsoleMessages(new GetConsoleMessagesInput { Destination = destination });
            if (output == null || output.Messages == null)
            {
                return;
            }
            foreach (ConsoleMessage message in output.Messages)
            {
                (message.MessageCode == 0 ? userMessages : controlMessages).Enqueue(message);
                service.DismissMessage(message.MessageID);
            }
        }

        /// <summary>
        /// The oldest queued user message, or null.
        /// </summary>
        public ConsoleMessage GetNextUserMessage()
        {
            return userMessages.Count > 0 ? userMessages.Dequeue() : null;
        }

        /// <summary>
        /// The oldest queued control message, or null.
        /// </summary>
        public ConsoleMessage GetNextControlMessage()
        {
            return controlMessages.Count > 0 ? controlMessages.Dequeue() : null;
        }
    }
}
