using System;
using System.Xml.Serialization;
using Torroto.Core.ManagementServices;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// One backup array held by a server.
    /// </summary>
    [Serializable]
    public class BackupArrayConfiguration
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public FolderConfiguration ArrayFolder { get; set; }

        public FolderConfiguration ArrayInformationFolder { get; set; }

        /// <summary>
        /// The array database is kept in the local program data folder instead of the array
        /// information folder.
        /// </summary>
        public bool KeepArrayDBInProgramData { get; set; }

        public int SpoolSize { get; set; }

        public NetworkConfiguration NetworkConfig { get; set; }

        /// <summary>
        /// The console's current file list view of the array; not part of the configuration.
        /// </summary>
        [XmlIgnore]
        [field: NonSerialized]
        public ArrayFileView ArrayFileView { get; set; }

        public BackupArrayConfiguration()
        {
            ID = Guid.NewGuid().ToString();
            ArrayFolder = new FolderConfiguration();
            ArrayInformationFolder = new FolderConfiguration();
            NetworkConfig = new NetworkConfiguration();
        }
    }
}
