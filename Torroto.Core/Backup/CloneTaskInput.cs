using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// What BackupTaskConfiguration.CloneTask copies: the source task, the name of the copy and
    /// whether the copy keeps the source's destination.
    /// </summary>
    [Serializable]
    public class CloneTaskInput
    {
        public BackupTaskConfiguration SourceTask { get; set; }
        public string NewTaskName { get; set; }
        public bool CloneDestination { get; set; }
    }
}
