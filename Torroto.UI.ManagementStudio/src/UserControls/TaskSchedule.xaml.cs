/*
 * Schedule editor for a backup task: after loading its XAML and storing the containing window, it
 * fills the backup and verification repeat-unit combos and the notification combo with option
 * lists, and lists other tasks that this one can run after.
 */
using System.Windows;
using System.Windows.Controls;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.UserControls
{
    public partial class TaskSchedule : TorrotoClientUserControl
    {
        public TaskSchedule(Window containingWindow)
        {
            InitializeComponent();
            ContainingWindow = containingWindow;

            PopulateDropDowns();
        }

        private void PopulateDropDowns()
        {
            UiHelper.PopulateItemsControl<Torroto.Core.Services.TorrotoDateTimeUnitEnum, string>(cmbRepeatUnit, Torroto.Core.Services.DateTimeService.GetTimeUnitOptions());
            UiHelper.PopulateItemsControl<Torroto.Core.Services.TorrotoDateTimeUnitEnum, string>(cmbRepeatUnitVerify, Torroto.Core.Services.DateTimeService.GetTimeUnitOptions());
            UiHelper.PopulateItemsControl<BackupNotificationEnum, string>(cmbNotification, Torroto.Core.Backup.NotificationConfiguration.GetBackupNotificationTypeOptions());
            
            // Every task in ClientWindow.ClientConfig.Tasks is offered except the one that is the
            // selected task, so a task cannot be chosen to run after itself; each task object is
            // added directly as a combo item.
            foreach (BackupTaskConfiguration task in ClientWindow.ClientConfig.Tasks)
            {
                if (task != ContainingClientWindow.SelectedTask)
                    cmbRunAfterTask.Items.Add(task);
            }
        }
    }
}
