/*
 * Browses the service machine's file system: the contents of one path, or the volume list, both
 * returned as BrowseInformation.
 */
using System.ServiceModel;

namespace Torroto.Core.ManagementServices
{
    [ServiceContract]
    public interface IFileSystemBrowseService
    {
        [OperationContract]
        BrowseInformation GetBrowseInformation(string sPath);

        [OperationContract]
        BrowseInformation GetVolumeInformation();
    }
}
