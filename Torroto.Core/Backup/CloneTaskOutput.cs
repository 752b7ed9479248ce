using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// Result of BackupTaskConfiguration.CloneTask: the new task, or the reason it failed.
    /// </summary>
    [Serializable]
    public class CloneTaskOutput
    {
        public bool CloneSuccess { get; set; }
        public BackupTaskConfiguration Clone { get; set; }
        public string ErrorDetails { get; set; }
    }
}
