/*
 * Chooses the localized header text for a backup task tab from the task's configuration, with live
 * backup taking precedence over change tracking. A task that is neither, and any input that is not
 * a configuration, gets an empty header.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;
using Torroto.Core.Task;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio
{
    public class LiveBackupTabHeaderTextConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = string.Empty;

            if (value is BackupTaskConfiguration)
            {
                BackupTaskConfiguration c = (BackupTaskConfiguration)value;
                // If both flags are set the live header wins, because the change-tracking check
                // sits in the else branch.
                if (c.IsLiveBackupTask)
                    s = ResourceService.GetString("HeaderLive");
                else
                    if (c.IsChangeTrackingTask)
                    s = ResourceService.GetString("HeaderChangeTracking");
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }

        #endregion
    }
}
