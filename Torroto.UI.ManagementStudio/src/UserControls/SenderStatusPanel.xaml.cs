using System.Windows;
using Torroto.Core.Backup.Cloud;
using Torroto.Core.Task;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Shows the upload (sender) phase of a running task; the sibling of BackupStatusPanel.
    /// </summary>
    public partial class SenderStatusPanel : TorrotoBaseUserControl
    {
        public static readonly DependencyProperty SenderStatusProperty = DependencyProperty.Register(
            "SenderStatus", typeof(SenderStatus), typeof(SenderStatusPanel), new PropertyMetadata(null));

        public SenderStatus SenderStatus
        {
            get { return (SenderStatus)GetValue(SenderStatusProperty); }
            set { SetValue(SenderStatusProperty, value); }
        }

        public SenderStatusPanel()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// The previous sender status stays shown while the task carries none.
        /// </summary>
        internal void RefreshStatus(TaskStatus taskStatus)
        {
            if (taskStatus != null && taskStatus.SenderStatus != null)
                SenderStatus = taskStatus.SenderStatus;
        }
    }
}
