using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Cloud.Common.Services;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// One backup task of a client: what it backs up, where to, and when.
    /// </summary>
    [Serializable]
    public class BackupTaskConfiguration
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public BackupDestination Destination { get; set; }

        public FilesAndFolders FilesAndFolders { get; set; }

        public List<HyperVBackupItem> HyperVMachines { get; set; }

        public List<string> ExcludeFiles { get; set; }

        public List<string> ExcludeFolders { get; set; }

        /// <summary>
        /// File patterns whose changes are found by content, not by timestamp.
        /// </summary>
        public List<string> IgnoreTimestampFiles { get; set; }

        public LiveBackupTypeEnum LiveBackupType { get; set; }

        public ScheduleItem ScheduleItem { get; set; }

        public ScheduleItem VerifyScheduleItem { get; set; }

        public bool RunWhenAnotherTaskCompletes { get; set; }

        public string RunAfterTaskID { get; set; }

        /// <summary>
        /// Every run is a full copy instead of a differential one.
        /// </summary>
        public bool NonDifferential { get; set; }

        public BackupNotificationEnum BackupNotificationType { get; set; }

        /// <summary>
        /// The task's own notification settings replace the client's.
        /// </summary>
        public bool OverrideDefaultNofication { get; set; }

        public string BackupNotifcationToAddress { get; set; }

        public bool SendDeletedFiles { get; set; }

        /// <summary>
        /// Live backup or change tracking.
        /// </summary>
        public bool Live
        {
            get { return LiveBackupType != LiveBackupTypeEnum.Standard; }
        }

        public bool IsLiveBackupTask
        {
            get { return LiveBackupType == LiveBackupTypeEnum.Exclusive; }
        }

        public bool IsChangeTrackingTask
        {
            get { return LiveBackupType == LiveBackupTypeEnum.ChangeTracking; }
        }

        /// <summary>
        /// The files the task selects one by one (folders are in FilesAndFolders.Folders).
        /// </summary>
        [XmlIgnore]
        public IEnumerable<FileItem> AllFiles
        {
            get { return FilesAndFolders.Files; }
        }

        public BackupTaskConfiguration()
        {
            ID = Guid.NewGuid().ToString();
            Destination = new BackupDestination();
            FilesAndFolders = new FilesAndFolders();
            HyperVMachines = new List<HyperVBackupItem>();
            ExcludeFiles = new List<string>();
            ExcludeFolders = new List<string>();
            IgnoreTimestampFiles = new List<string>();
            ScheduleItem = new ScheduleItem();
            VerifyScheduleItem = new ScheduleItem();
        }

        public static Dictionary<LiveBackupTypeEnum, string> GetLiveBackupTypeOptions()
        {
            return new Dictionary<LiveBackupTypeEnum, string>
            {
                { LiveBackupTypeEnum.Standard, "Standard" },
                { LiveBackupTypeEnum.Exclusive, "Live backup" },
                { LiveBackupTypeEnum.ChangeTracking, "Change tracking" }
            };
        }

        /// <summary>
        /// A deep copy of the source task under a new ID and name; without CloneDestination the
        /// copy gets an empty destination.
        /// </summary>
        public CloneTaskOutput CloneTask(CloneTaskInput input)
        {
            CloneTaskOutput output = new CloneTaskOutput();
            try
            {
                BackupTaskConfiguration clone = XmlService.ObjectFromXml<BackupTaskConfiguration>(XmlService.ObjectToXml(this));
                clone.ID = Guid.NewGuid().ToString();
                clone.Name = input.NewTaskName;
                if (!input.CloneDestination)
                    clone.Destination = new BackupDestination();
                output.Clone = clone;
                output.CloneSuccess = true;
            }
            catch (Exception ex)
            {
                output.ErrorDetails = ex.Message;
            }
            return output;
        }
    }
}
