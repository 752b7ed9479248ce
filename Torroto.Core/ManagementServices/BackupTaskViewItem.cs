/*
 * One row of the client's task list, as returned by GetAllBackupTaskItems. It gives a task's
 * scheduled state and, separately, its live state and live backup type. It also gives the last
 * run's result code, start time and duration, and the next run time.
 */
using System;
using Torroto.Core.Backup;
using Torroto.Core.Task;

namespace Torroto.Core.ManagementServices
{
    public class BackupTaskViewItem
    {
        public string TaskID { get; set; }

        public string TaskName { get; set; }

        public TaskStateEnum State { get; set; }

        public TaskStateEnum LiveState { get; set; }

        public bool IsLiveTask { get; set; }

        public LiveBackupTypeEnum LiveBackupType { get; set; }

        public long LastResult { get; set; }

        public DateTime LastRunTimestamp { get; set; }

        public TimeSpan LastRunDuration { get; set; }

        public DateTime NextRunTimestamp { get; set; }

        public bool New { get; set; }

        public bool Deleted { get; set; }
    }
}
