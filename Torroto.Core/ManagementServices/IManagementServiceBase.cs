/*
 * Base of both management contracts: a connection check any channel offers.
 */
using System.ServiceModel;

namespace Torroto.Core.ManagementServices
{
    [ServiceContract]
    public interface IManagementServiceBase
    {
        [OperationContract]
        bool TestConnection();
    }
}
