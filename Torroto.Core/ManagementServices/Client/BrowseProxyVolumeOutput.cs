/*
 * Reply of BrowseRemoteProxy for Path. Volumes and folders come as plain name strings, and files
 * come as items.
 */
using System.Collections.Generic;

namespace Torroto.Core.ManagementServices.Client
{
    public class BrowseProxyVolumeOutput
    {
        public string Path { get; set; }

        public List<string> Volumes { get; set; }

        public List<string> Folders { get; set; }

        public List<RemoteProxyFileItem> Files { get; set; }
    }
}
