/*
 * Checks a client configuration and each of its backup tasks, adding errors and warnings to a
 * ValidationSummary supplied by the caller. The public Validate stores that summary in a field and
 * then calls the private per-task overload for each task, which writes to the same field. Checks
 * never stop early, so one call can add many messages. Messages with a null object name apply to
 * the whole client; task messages carry the task name.
 */
using System;
using System.Linq;
using Torroto.Core.Backup;
using Torroto.Core.Services;
using Img = System.Drawing.Image;

namespace Torroto.UI.ManagementStudio.Validation
{
    public class ClientValidator
    {
        #region Members

        /// <summary>
        /// Set by the public Validate before any task is checked; the private overload relies on it
        /// being non-null.
        /// </summary>
        public ValidationSummary ValidationSummary;
        public bool IsValid;

        #endregion

        #region Methods

        /// <summary>
        /// Order is notification credentials, global network encryption password, then each task in
        /// list order. Nothing is cleared here, so messages add to whatever the summary already
        /// holds.
        /// </summary>
        public void Validate(ClientConfiguration clientConfig, ValidationSummary valSummary)
        {
            ValidationSummary = valSummary;

            //Notification
            if (clientConfig.NotificationConfig.AuthenticationRequired)
            {
                // A missing or whitespace-only value for either the user name or the password
                // produces the error.
                if (string.IsNullOrWhiteSpace(clientConfig.NotificationConfig.Password) || string.IsNullOrWhiteSpace(clientConfig.NotificationConfig.UserName))
                {
                    //Message dialog
                    ValidationSummary.AddError(null, "You must specify an SMTP user name and password in the notification settings");
                }
            }

            // The password is required only when an encryption type other than NotSpecified is
            // chosen.
            if (clientConfig.GlobalNetworkConfiguration.EncryptionType != EncryptionTypeEnum.NotSpecified && string.IsNullOrWhiteSpace(clientConfig.GlobalNetworkConfiguration.EncryptPassword))
            {
                //Message dialog
                ValidationSummary.AddError(null, "You must specify an encryption password in the default network settings");
            }

            clientConfig.Tasks.ForEach((t) =>
                {
                    Validate(t);
                });

        }

        private void Validate(BackupTaskConfiguration taskConfig)
        {
            // The error needs all three lists to be empty; a task with only a virtual machine
            // passes.
            if (taskConfig.FilesAndFolders.Files.Count == 0 && taskConfig.FilesAndFolders.Folders.Count == 0 &&
                taskConfig.HyperVMachines.Count == 0)
            {
                ValidationSummary.AddError(taskConfig.Name, "No files, folders or virtual machines have been selected");
            }

            if (taskConfig.Live)
            {
                // Files are taken from AllFiles and folders from FilesAndFolders.Folders, each
                // matched by TextService.Contains on "clusterstorage" anywhere in the path.
                var clusterFiles = (from f in taskConfig.AllFiles where TextService.Contains(f.Path, "clusterstorage") select f);
                var clusterFolders = from f in taskConfig.FilesAndFolders.Folders where TextService.Contains(f.Path, "clusterstorage") select f;

                if (clusterFiles.Count() > 0 || clusterFolders.Count() > 0)
                {
                    ValidationSummary.AddError(taskConfig.Name, "Live backup and change tracking is not currently supported for cluster paths");
                }

                // Warns only when the task has neither an enabled schedule nor a trigger from
                // another task.
                if (!taskConfig.ScheduleItem.Enabled && !taskConfig.RunWhenAnotherTaskCompletes)
                {
                    ValidationSummary.AddWarning(taskConfig.Name, "You should enable a synchronization schedule for live backup or change tracking tasks");
                }

                if (taskConfig.RunWhenAnotherTaskCompletes && string.IsNullOrWhiteSpace(taskConfig.RunAfterTaskID))
                {
                    ValidationSummary.AddWarning(taskConfig.Name, "You have configured this task to run when another task completes, but no task has been selected");
                }

                // Both settings may be present together; this is a warning, not an error.
                if (taskConfig.IsChangeTrackingTask && taskConfig.NonDifferential)
                {
                    ValidationSummary.AddWarning(taskConfig.Name, "You have configured this task to use change tracking but have also specified a non-differential backup.  The non-differential setting will be ignored.");
                }
            }

            //Validate cloud settings
            if (taskConfig.Destination.DestinationType == BackupDestinationTypeEnum.Cloud)
            {
                //Not supported
                if(taskConfig.LiveBackupType == LiveBackupTypeEnum.ChangeTracking)
                {
                    // This check sits outside the Live block, so it applies whatever the Live flag
                    // is.
                    ValidationSummary.AddError(taskConfig.Name, "Live backup is not supported for Cloud Backup");
                }
                // Credentials are read from the static ClientWindow.ClientConfig, not from the
                // configuration passed to the public Validate.
                if (string.IsNullOrWhiteSpace(ClientWindow.ClientConfig.CloudConfig.AccessKeyID) || string.IsNullOrWhiteSpace(ClientWindow.ClientConfig.CloudConfig.AccessKeySecret))
                {
                    ValidationSummary.AddError(taskConfig.Name, "You must specify Torroto Cloud Credentials for Cloud Backup");
                }
                if (string.IsNullOrWhiteSpace(taskConfig.Destination.CloudDestination.ArrayEncryptPassword))
                {
                    ValidationSummary.AddError(taskConfig.Name, "You must specify an Array Encrypt Password for Cloud Backup");
                }
                if (string.IsNullOrWhiteSpace(taskConfig.Destination.CloudDestination.ArrayName))
                {
                    ValidationSummary.AddError(taskConfig.Name, "You must specify an Array Name for Cloud Backup");
                }
            }

            //Validate schedule - warn if there is a schedule enabled but no days are included - i.e. there is a schedule but it does nothing
            if (taskConfig.ScheduleItem.Enabled && taskConfig.ScheduleItem.AllDaysExcluded)
            {
                ValidationSummary.AddWarning(taskConfig.Name, "The schedule has all days of the week marked as excluded");
            }

            //Network settings
            if (!taskConfig.Destination.UseGlobalNetworkSettings && 
                taskConfig.Destination.DestinationType == BackupDestinationTypeEnum.Network &&
                taskConfig.Destination.NetworkConfig.EncryptionType != EncryptionTypeEnum.NotSpecified && 
                string.IsNullOrWhiteSpace(taskConfig.Destination.NetworkConfig.EncryptPassword))
            {
                // Needs all four conditions; when the destination uses global settings, the global
                // password check above applies instead.
                ValidationSummary.AddError(taskConfig.Name, "You must specify an encryption password in the destination settings");
            }

            //Destination
            //Must always specify an array except when using cloud backup which always uses the name stored in the licence
            if (taskConfig.Destination.DestinationType != BackupDestinationTypeEnum.Cloud && string.IsNullOrWhiteSpace( taskConfig.Destination.ArrayName))
            {
                // Blank and whitespace-only names both count as missing.
                ValidationSummary.AddError(taskConfig.Name, "No array name has been specified");
            }
            

            //Validate the folders in the task contain no duplicate names
            if (taskConfig.FilesAndFolders.Folders.Count > 0)
            {
           
                //Create list of folder names
                var folderNames = (from f in taskConfig.FilesAndFolders.Folders select f.Name.ToUpper()).ToList();

                //Group by distinct name value (x)
                //Then filter (where) the groups by number of items in group (g) - (can be more than one distinct value if values occur more than twice)
                //Then select folders those groups with more than 1 item to show dupes
                var dupeItems = (from g in (from x in folderNames group x by x) where g.Count() > 1 select g.Key).ToList();
                // Names are upper-cased first, so "Docs" and "DOCS" collide. Each duplicate name
                // is warned about once, in upper case, even if it occurs three times; for example,
                // Docs, docs and Logs give one warning for "DOCS".
                foreach (string dupeItem in dupeItems)
                {
                    ValidationSummary.AddWarning(taskConfig.Name,
                        "There are multiple folders called \"" + dupeItem + 
                        "\" in this task.  Their contents will be merged in the backup array.  If this is not what you intend " +
                        "then create individual tasks for these folders and either store them in different arrays or in different array sub-folders.");
                }

            }


        }
        #endregion
    }
}
