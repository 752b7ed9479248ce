using System;
using Torroto.Core.Backup;
using Torroto.Core.Backup.Cloud;
using Torroto.Core.Services;

namespace Torroto.Core.Task
{
    /// <summary>
    /// What a task (backup, live backup, restore, rewind) is doing now.
    /// </summary>
    public class TaskStatus
    {
        public string CurrentActionDescription { get; set; }

        public DateTime StatusTime { get; set; }

        /// <summary>
        /// Work done so far, out of Total.
        /// </summary>
        public long Progress { get; set; }

        public long Total { get; set; }

        /// <summary>
        /// The time until which the live backup is paused; DateTimeService.NullDate when it is
        /// not paused.
        /// </summary>
        public DateTime PauseTime { get; set; }

        public BackupStatus BackupStatus { get; set; }

        public SenderStatus SenderStatus { get; set; }

        /// <summary>
        /// A new status of a task that is not running.
        /// </summary>
        public static TaskStatus IdleStatus
        {
            get
            {
                return new TaskStatus { CurrentActionDescription = "Idle", StatusTime = DateTimeService.CurrentTime };
            }
        }
    }
}
