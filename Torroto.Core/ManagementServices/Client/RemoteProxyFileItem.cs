namespace Torroto.Core.ManagementServices.Client
{
    /// <summary>
    /// One entry of BrowseProxyVolumeOutput.Files.
    /// </summary>
    public class RemoteProxyFileItem
    {
    }
}
