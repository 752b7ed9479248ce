/*
 * Produces the next-run text for a backup task row by looking up the task's configuration in the
 * client's task list. A scheduled task shows its next run timestamp formatted by
 * DateTimeConverter, a task chained to another task shows that parent's name, and anything else
 * keeps the --/--/-- placeholder.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio
{
    public class TaskNextRunTimeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = "--/--/--";

            try
            {
                BackupTaskViewItem taskItem = (BackupTaskViewItem)value;

                BackupTaskConfiguration taskConfig = ClientWindow.ClientConfig.Tasks.
                    Where(t => t.ID == taskItem.TaskID).FirstOrDefault();

                // An enabled backup schedule or an enabled verify schedule is enough to show the
                // timestamp; the chained-task check is reached only when neither is enabled.
                if (taskConfig.ScheduleItem.Enabled || taskConfig.VerifyScheduleItem.Enabled)
                {
                    DateTimeConverter dateConv = new DateTimeConverter();
                    s = (string)dateConv.Convert(taskItem.NextRunTimestamp, targetType, parameter, culture);
                }
                else if (taskConfig.RunWhenAnotherTaskCompletes &&
                    !string.IsNullOrWhiteSpace(taskConfig.RunAfterTaskID))
                {
                    BackupTaskConfiguration parentTaskConfig = ClientWindow.ClientConfig.Tasks.
                        Where(t => t.ID == taskConfig.RunAfterTaskID).FirstOrDefault();

                    if (parentTaskConfig != null)
                        s = "after\n" + parentTaskConfig.Name;
                }
            }
            catch { }
            // Any exception in the block above, such as a failed cast or no task matching the ID,
            // leaves the placeholder as the result.
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
