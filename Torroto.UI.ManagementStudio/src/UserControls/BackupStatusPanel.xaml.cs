/*
 * A WPF panel that shows a task's status next to its backup status, with its XAML bound to the
 * panel's own two dependency properties. RefreshStatus is the way in: it stores the task status
 * and replaces the backup status only when the task carries one. If no new one is supplied, the
 * last backup status stays on screen.
 */
using System.Windows;
using Torroto.Core.Backup;
using Torroto.Core.Task;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for BackupStatusPanel.xaml
    /// </summary>
    public partial class BackupStatusPanel : TorrotoBaseUserControl
    {

        #region Constructors
        public BackupStatusPanel()
        {
            this.InitializeComponent();
            // Setting the panel as its own DataContext makes the XAML bindings resolve
            // BackupStatus and TaskStatus against this instance rather than an inherited context.
            this.DataContext = this;
        }
        #endregion

        #region Properties
        public static readonly DependencyProperty BackupStatusProperty =
                    DependencyProperty.Register("BackupStatus",
                                                typeof(BackupStatus),
                                                typeof(BackupStatusPanel),
                                                new PropertyMetadata(null));
        public BackupStatus BackupStatus
        {
            get { return (BackupStatus)GetValue(BackupStatusProperty); }
            set { SetValue(BackupStatusProperty, value); }
        }

        public static readonly DependencyProperty TaskStatusProperty =
                    DependencyProperty.Register("TaskStatus",
                                                typeof(TaskStatus),
                                                typeof(BackupStatusPanel),
                                                new PropertyMetadata(null));
        public TaskStatus TaskStatus
        {
            get { return (TaskStatus)GetValue(TaskStatusProperty); }
            set { SetValue(TaskStatusProperty, value); }
        }        
        #endregion

        #region Public Methods
        internal void RefreshStatus(TaskStatus taskStatus)
        {
            // Any exception is swallowed. If taskStatus is null, TaskStatus is set to null first
            // and reading taskStatus.BackupStatus then throws into this catch, so the old backup
            // status remains.
            try
            {
                this.TaskStatus = taskStatus;
                // The null check means a task status without backup data never clears a backup
                // status shown earlier.
                if (taskStatus.BackupStatus != null) { this.BackupStatus = taskStatus.BackupStatus; } 
            }
            catch
            {
                //Most likely when run from design mode... disregard
            }            
        }
        #endregion

        
    }
}
