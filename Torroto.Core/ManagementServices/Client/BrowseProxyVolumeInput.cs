/*
 * Request for BrowseRemoteProxy: the path to list through the proxy session.
 */
namespace Torroto.Core.ManagementServices.Client
{
    public class BrowseProxyVolumeInput
    {
        public string Path { get; set; }
    }
}
