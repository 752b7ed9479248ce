/*
 * Builds the localized status label for a backup task row from both its main state and its live
 * state. A running live state paired with a main state that is not running is shown as live or
 * change-tracking activity. Otherwise the main state picks the label, and a running live task is
 * shown as syncing. Input that is not a view item, and unlisted states, give an empty string.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;
using Torroto.Core.Task;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio
{
    class TaskStateConveerter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = string.Empty;

            if (value is BackupTaskViewItem)
            {
                BackupTaskViewItem v = (BackupTaskViewItem)value;

                // The live label shows only while the main task is not itself running, so a
                // running backup always takes the main-state branch.
                if((v.LiveState == TaskStateEnum.Running) && (v.State != TaskStateEnum.Running))
                {
                    // Any live backup type other than ChangeTracking is labelled as plain live.
                    if (v.LiveBackupType == LiveBackupTypeEnum.ChangeTracking)
                        s = ResourceService.GetString("Task_ChangeTracking");
                    else
                        s = ResourceService.GetString("Task_Live");
                }
                else
                {
                    switch (v.State)
                    {
                        case TaskStateEnum.Running:
                            // A running task flagged as live reports syncing instead of running.
                            if (v.IsLiveTask)
                                s = ResourceService.GetString("Task_Syncing"); 
                            else
                                s = ResourceService.GetString("Task_Running");
                            break;

                        case TaskStateEnum.Aborting:
                            s = ResourceService.GetString("Task_Aborting");
                            break;

                        case TaskStateEnum.Finished:
                            s = ResourceService.GetString("Task_Finished");
                            break;

                        case TaskStateEnum.Ready:
                            s = ResourceService.GetString("Task_Static");
                            break;

                        case TaskStateEnum.NotStarted:
                            s = ResourceService.GetString("Task_NotStarted");
                            break;

                        case TaskStateEnum.Paused:
                            s = ResourceService.GetString("Task_Paused");
                            break;

                        // Any state not listed above leaves the empty string in place.
                        default:
                            break;
                    }
                }
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
