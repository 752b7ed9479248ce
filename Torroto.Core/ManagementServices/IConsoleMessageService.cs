/*
 * Console messages: fetch those for a destination, or dismiss one by ID. Only the client contract
 * inherits it.
 */
using System.ServiceModel;

namespace Torroto.Core.ManagementServices
{
    [ServiceContract]
    public interface IConsoleMessageService
    {
        [OperationContract]
        GetConsoleMessagesOutput GetConsoleMessages(GetConsoleMessagesInput input);

        [OperationContract]
        void DismissMessage(string sMessageID);
    }
}
