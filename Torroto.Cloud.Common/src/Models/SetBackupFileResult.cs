/*
 * Returns one file's state: its IDs, length, timestamp and block size, whether it exists, is a
 * partial version or is locked and to which client and task, plus the inherited result fields.
 */
using System;
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    [Serializable()]
    public class SetBackupFileResult : BaseOutput
    {
        public string File { get; set; }

        public string CloudID { get; set; }

        public string VersionID { get; set; }

        public long CloudLength { get; set; }

        public long CloudTimestamp { get; set; }

        public Int32 BlockSize { get; set; }

        public bool Locked { get; set; }

        public string LockedToClientName { get; set; }

        public string LockedToTaskID { get; set; }

        public bool Exists { get; set; }

        public bool IsPartialVersion { get; set; }

        public string LastCloudSessionID { get; set; }
    }
}
