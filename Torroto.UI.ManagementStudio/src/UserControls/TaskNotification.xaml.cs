/*
 * Task notification editor whose constructor loads its XAML and then fills the notification combo
 * with the backup notification type options.
 */
using System.Windows.Controls;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.UserControls
{
    public partial class TaskNotification : TorrotoClientUserControl
    {
        public TaskNotification()
        {
            InitializeComponent();

            UiHelper.PopulateItemsControl<BackupNotificationEnum, string>(cmbNotification, NotificationConfiguration.GetBackupNotificationTypeOptions());
        }
    }
}
