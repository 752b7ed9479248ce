using System.Collections.Generic;

namespace Torroto.Core.Backup.Cloud
{
    /// <summary>
    /// A task's restore from Torroto Cloud: the selection made on the cloud restore page, the
    /// output folder, and the state of a running restore or remote proxy session.
    /// </summary>
    public class CloudRestoreConfiguration
    {
        /// <summary>
        /// Set by the cloud once a restore session exists.
        /// </summary>
        public string RestoreSessionID { get; set; }

        public List<string> RestoreFiles { get; set; }

        public List<string> RestoreFolders { get; set; }

        /// <summary>
        /// The version to restore as a file time; 0 means the latest.
        /// </summary>
        public long VersionTime { get; set; }

        public string OutputFolder { get; set; }

        public bool Verify { get; set; }

        /// <summary>
        /// A remote proxy (HyperDrive) session presents the restore as a local folder.
        /// </summary>
        public bool RemoteProxyActive { get; set; }

        public string RemoteProxyFolder { get; set; }
    }
}
