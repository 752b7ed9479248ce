/*
 * Shows and controls the live state of one backup task in a WPF control, talking to the client
 * management service by the task's ID. UpdateStatusData fetches the scheduled and live statuses
 * into two fields, and UpdateStatus then applies them on the UI thread through Dispatcher.Invoke,
 * setting dependency properties the XAML binds to. The fields are the state the two methods share,
 * so a fetch must happen before each apply for the view to be fresh. Button handlers only send
 * commands to the service; the next status update shows what they changed.
 */
using System;
using Torroto.Core.Task;
using Torroto.Core.Backup;
using System.Windows;
using Torroto.Core.Services;
using System.Windows.Controls;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    public partial class BackupTaskStatus : TorrotoClientUserControl
    {
        /// <summary>
        /// Used for every status fetch and every command, always keyed by TaskConfig.ID.
        /// </summary>
        private IClientManagementService clientService;
        /// <summary>
        /// Filled by UpdateStatusData and read by UpdateStatus; while null, the scheduled-status
        /// part of the update is skipped.
        /// </summary>
        private TaskStatus status;
        /// <summary>
        /// Same as status but for live backup; while null, the live panel is left as it was.
        /// </summary>
        private TaskStatus liveStatus;

        public BackupTaskConfiguration TaskConfig { get; set; }

        /// <summary>
        /// Copied from TaskConfig.Live on every update that has a non-null status.
        /// </summary>
        public static readonly DependencyProperty LiveProperty = DependencyProperty.Register
            ("Live", typeof(bool), typeof(BackupTaskStatus),
            new UIPropertyMetadata(false));
        public bool Live
        {
            get { return (bool)GetValue(LiveProperty); }
            set { SetValue(LiveProperty, value); }
        }

        /// <summary>
        /// True when the reported PauseTime differs from DateTimeService.NullDate; it decides
        /// whether the live pause button pauses or resumes.
        /// </summary>
        public static readonly DependencyProperty LiveBackupIsPausedProperty = DependencyProperty.Register
            ("LiveBackupIsPaused", typeof(bool), typeof(BackupTaskStatus),
            new UIPropertyMetadata(false));
        public bool LiveBackupIsPaused
        {
            get { return (bool)GetValue(LiveBackupIsPausedProperty); }
            set { SetValue(LiveBackupIsPausedProperty, value); }
        }

        /// <summary>
        /// Updated only while paused, so after a resume it still holds the last pause time, or
        /// MinValue if no pause was ever seen.
        /// </summary>
        public static readonly DependencyProperty LiveBackupPausedTimeProperty = DependencyProperty.Register
            ("LiveBackupPausedTime", typeof(DateTime), typeof(BackupTaskStatus),
            new UIPropertyMetadata(DateTime.MinValue));
        public DateTime LiveBackupPausedTime
        {
            get { return (DateTime)GetValue(LiveBackupPausedTimeProperty); }
            set { SetValue(LiveBackupPausedTimeProperty, value); }
        }


        /// <summary>
        /// False only when the status text equals the idle status text; any other text counts as
        /// running.
        /// </summary>
        public static readonly DependencyProperty TaskIsRunningProperty = DependencyProperty.Register
            ("TaskIsRunning", typeof(bool), typeof(BackupTaskStatus),
            new UIPropertyMetadata(false));
        public bool TaskIsRunning
        {
            get { return (bool)GetValue(TaskIsRunningProperty); }
            set { SetValue(TaskIsRunningProperty, value); }
        }


        public static readonly DependencyProperty ShowVerifyButtonProperty = DependencyProperty.Register
            ("ShowVerifyButton", typeof(bool), typeof(BackupTaskStatus),
            new UIPropertyMetadata(false));
        public bool ShowVerifyButton
        {
            get { return (bool)GetValue(ShowVerifyButtonProperty); }
            set { SetValue(ShowVerifyButtonProperty, value); }
        }
        
        public BackupTaskStatus(Window containingWindow, BackupTaskConfiguration task, IClientManagementService clientManagementService)
        {
            InitializeComponent();

            ContainingWindow = containingWindow;
            clientService = clientManagementService;
            TaskConfig = task;

            // Lets the XAML bindings resolve against this control's dependency properties.
            DataContext = this;

            // bind backup bar data
            prgStatus.DataContext = BackupStatus;
            // BackupStatus still has its default of null here, so these DataContexts stay null
            // until the first update replaces them.
            lblProgress.DataContext = BackupStatus;
            lblTotal.DataContext = BackupStatus;
            ucTaskHistory.SetProperties(ContainingWindow);

            EnableStatus(500);
        }

        private void btnTriggerBackup_Click(object sender, RoutedEventArgs e)
        {
            // displays proper tabs immediately
            senderStatus.Visibility = Visibility.Collapsed;
            backupStatus.Visibility = Visibility.Collapsed;
            // The scheduled panel stays visible until an update reports a non-null SenderStatus or
            // BackupStatus.
            scheduledPanel.Visibility = System.Windows.Visibility.Visible;

            // The trigger is sent only when the containing window reports activation; otherwise
            // only an error is shown.
            if (ContainingClientWindow.IsActivated)
            {
                clientService.TriggerBackup(TaskConfig.ID);                
            }
            else
            {
                UiHelper.ShowError(
                    ContainingClientWindow,
                    "You must activate Torroto before running a backup.  Activate a free trial or full license on the Support tab.");
            }
        }

        private void btnAbortBackup_Click(object sender, RoutedEventArgs e)
        {
            // Abort is sent only after the user confirms; pause below has no confirmation.
            if (UiHelper.Confirm("Do you wish to abort this task?"))
            {
                clientService.AbortBackup(TaskConfig.ID);
            }
        }

        private void btnPauseBackup_Click(object sender, RoutedEventArgs e)
        {
            clientService.PauseBackup(TaskConfig.ID);
        }

        public static readonly DependencyProperty BackupStatusProperty = DependencyProperty.Register
            ("BackupStatus", typeof(TaskStatus), typeof(BackupTaskStatus),
            new UIPropertyMetadata(null));
        public TaskStatus BackupStatus
        {
            get { return (TaskStatus)GetValue(BackupStatusProperty); }
            set { SetValue(BackupStatusProperty, value); }
        }

        public static readonly DependencyProperty LiveBackupStatusProperty = DependencyProperty.Register
            ("LiveBackupStatus", typeof(TaskStatus), typeof(BackupTaskStatus),
            new UIPropertyMetadata(null));
        public TaskStatus LiveBackupStatus
        {
            get { return (TaskStatus)GetValue(LiveBackupStatusProperty); }
            set { SetValue(LiveBackupStatusProperty, value); }
        }

        /// <summary>
        /// Runs both service calls one after the other on the calling thread and touches no UI
        /// element, so it needs no dispatcher.
        /// </summary>
        protected override void UpdateStatusData()
        {
            // backup status
            status = clientService.GetBackupStatus(TaskConfig.ID);

            // live backup status
            liveStatus = clientService.GetLiveBackupStatus(TaskConfig.ID);
        }

        protected override void UpdateStatus()
        {
            try
            {
                // backup status
                if (status != null)
                {
                    // Invoke is synchronous: this thread waits until the UI thread has run the
                    // whole block, so RefreshContext below runs after these updates.
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // do not show verify for live backup tasks or those that use direct to cloud destinations like S3
                        ShowVerifyButton = ! (TaskConfig.IsLiveBackupTask) && TaskConfig.Destination.DestinationType != BackupDestinationTypeEnum.S3;

                        Live = TaskConfig.Live;

                        // update the status header
                        BackupStatus = status;

                        // update backup bar data
                        prgStatus.DataContext = BackupStatus;
                        // These DataContexts were assigned the object itself rather than bound to
                        // it, so each new status object must be assigned again or the labels keep
                        // showing the old one.
                        lblTotal.DataContext = BackupStatus;
                        lblProgress.DataContext = BackupStatus;

                        // update the scheduled status panel
                        scheduledPanel.AddMessage(BackupStatus.CurrentActionDescription, BackupStatus.StatusTime);

                        // keep progress panel hidden until we have some progress
                        // this creates a rather smooth/elegant backup message transition in quick backups
                        if (status.Progress == 0)
                        {
                            // Hidden, unlike Collapsed, keeps the panel's layout space, so the
                            // layout does not jump when progress first appears.
                            pnlProgress.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            pnlProgress.Visibility = System.Windows.Visibility.Visible;
                        }

                        // is the live backup task paused
                        if (BackupStatus.PauseTime != DateTimeService.NullDate)
                        {
                            // Any pause time other than NullDate counts as paused; the time is
                            // shown as-is.
                            LiveBackupIsPaused = true;
                            LiveBackupPausedTime = BackupStatus.PauseTime;
                        }
                        else
                        {
                            LiveBackupIsPaused = false;
                        }

                        // the task is running unless it reports the idle status
                        if (status.CurrentActionDescription == TaskStatus.IdleStatus.CurrentActionDescription)
                        {
                            TaskIsRunning = false;
                        }
                        else
                        {
                            TaskIsRunning = true;
                        }

                        // sender status and backup status
                        // these values get updated when the activity takes place
                        if (status.SenderStatus != null)
                        {
                            // If SenderStatus and BackupStatus are both non-null, the next block
                            // runs last, so the backup status view wins.
                            backupStatus.Visibility = System.Windows.Visibility.Collapsed;
                            senderStatus.Visibility = System.Windows.Visibility.Visible;
                            scheduledPanel.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        if (status.BackupStatus != null)
                        {
                            backupStatus.Visibility = System.Windows.Visibility.Visible;
                            senderStatus.Visibility = System.Windows.Visibility.Collapsed;
                            scheduledPanel.Visibility = System.Windows.Visibility.Collapsed;
                        }

                        // refresh sender status
                        senderStatus.RefreshStatus(status);

                        // refresh backup status
                        backupStatus.RefreshStatus(status);

                    }));

                    // refresh status bar items
                    RefreshContext();
                }
                
                // live backup status
                if (liveStatus != null)
                {
                    // Handled separately, so a live status still updates when the scheduled status
                    // is null.
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // update the status header
                        LiveBackupStatus = liveStatus;

                        livePanel.AddMessage(liveStatus.CurrentActionDescription, liveStatus.StatusTime);
                    }));
                }
            }
            catch (Exception e)
            {
                // Exceptions are handed to ExceptionHandler instead of propagating; if the first
                // block throws, the live status is not applied on that update.
                ExceptionHandler.HandleException(e, false, "BackupTaskStatus.UpdateStatus", string.Empty);
            }
        }

        private void btnPauseLive_Click(object sender, RoutedEventArgs e)
        {
            // When not paused, asks for a duration; a result of TimeSpan.MinValue is treated as no
            // choice and nothing is sent.
            if (!LiveBackupIsPaused)
            {
                TimeSpan time = UiHelper.GetTimeSpanFromUser("Specify the length of time to pause:", ContainingWindow);
                if (time != TimeSpan.MinValue)
                {
                    // The pause ends at an absolute time: a 30 minute duration sends the current
                    // time plus 30 minutes.
                    clientService.SetTaskPausedTime(TaskConfig.ID, DateTimeService.CurrentTime.Add(time));
                }
            }
            else
            {
                // Sending NullDate clears the pause, which the next update reports as
                // LiveBackupIsPaused false.
                clientService.SetTaskPausedTime(TaskConfig.ID, DateTimeService.NullDate);
            }
        }

        private void btnResetLive_Click(object sender, RoutedEventArgs e)
        {
            // Only the wording changes with IsChangeTrackingTask; it is substituted for {0} in the
            // prompt.
            string sBackupKind = TaskConfig.IsChangeTrackingTask ? "change tracking" : "live backup";
            if (UiHelper.Confirm("This will stop {0} for all files and force a full synchronization at the next backup. Are you sure you wish to proceed?", sBackupKind))
            {
                // Sent only after confirmation, since it forces a full synchronization at the next
                // backup.
                clientService.ResetLiveBackup(TaskConfig.ID);
            }
        }

        private void btnTriggerVerify_Click(object sender, RoutedEventArgs e)
        {
            // Same activation check as triggering a backup, but unlike that handler it changes no
            // panel visibility.
            if (ContainingClientWindow.IsActivated)
            {
                clientService.TriggerVerify(TaskConfig.ID);
            }
            else
            {
                UiHelper.ShowError(
                    ContainingClientWindow,
                    "You must active Torroto before running a backup.  Active a free trial or full license on the Support tab.");
            }
        }
    }
}
