/*
 * Browse contract used during restore: list a path, with password authentication as a separate
 * operation.
 */
using System.ServiceModel;
using Torroto.Core.ManagementServices;

namespace Torroto.Core.Restore
{
    [ServiceContract]
    public interface IRestoreBrowseService
    {
        [OperationContract]
        BrowseInformation GetBrowseInformation(string sPath);

        [OperationContract]
        bool Authenticate(string sPassword);
    }
}
