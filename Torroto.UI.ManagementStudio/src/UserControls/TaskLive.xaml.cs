/*
 * Builds the Live backup section of a task editor. The constructor copies the license and install
 * flags from the containing client window's ClientProperties into four bool dependency properties,
 * and a recurring license also counts as a Live license. If the license is not recurring and Live
 * is either not installed or not licensed, the selected task is switched to Standard mode. The
 * constructor then shows or hides the notice labels and the content panel, and enables or disables
 * the type combo box. When the type changes to Change Tracking, verification is turned off, and
 * the DataContext is rebound while a flag makes the handler ignore the selection events that
 * rebind raises.
 */
using System.Windows;
using System.Windows.Controls;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.UserControls
{
    public partial class TaskLive : TorrotoClientUserControl
    {
        /// <summary>
        /// All four flags default to false, so when ClientProperties is null the control behaves as
        /// if Live were not installed and shows only the not-installed label.
        /// </summary>
        public static readonly DependencyProperty RebootRequiredProperty = DependencyProperty.Register("RebootRequired", typeof(bool), typeof(TaskLive), new PropertyMetadata(false));
        public static readonly DependencyProperty HasLiveLicenseProperty = DependencyProperty.Register("HasLiveLicense", typeof(bool), typeof(TaskLive), new UIPropertyMetadata(false));
        public static readonly DependencyProperty LiveInstalledProperty = DependencyProperty.Register("LiveInstalled", typeof(bool), typeof(TaskLive), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsRecurringLicenseProperty = DependencyProperty.Register("IsRecurringLicense", typeof(bool), typeof(TaskLive), new PropertyMetadata(false));

        public bool RebootRequired
        {
            get { return (bool)GetValue(RebootRequiredProperty); }
            set { SetValue(RebootRequiredProperty, value); }
        }

        public bool HasLiveLicense
        {
            get { return (bool)GetValue(HasLiveLicenseProperty); }
            set { SetValue(HasLiveLicenseProperty, value); }
        }

        public bool LiveInstalled
        {
            get { return (bool)GetValue(LiveInstalledProperty); }
            set { SetValue(LiveInstalledProperty, value); }
        }

        public bool IsRecurringLicense
        {
            get { return (bool)GetValue(IsRecurringLicenseProperty); }
            set { SetValue(IsRecurringLicenseProperty, value); }
        }

        /// <summary>
        /// True only while cmbLiveType_SelectionChanged swaps the DataContext out and back, so any
        /// SelectionChanged raised by that rebind skips the handler body.
        /// </summary>
        private bool bIgnore;

        public TaskLive(Window parent)
        {
            ContainingWindow = parent;
            InitializeComponent();
            PopulateDropDowns();

            if (ContainingClientWindow.ClientProperties != null)
            {
                HasLiveLicense = ContainingClientWindow.ClientProperties.IsLiveEnabled;
                LiveInstalled = ContainingClientWindow.ClientProperties.LiveInstalled;
                RebootRequired = ContainingClientWindow.ClientProperties.RebootRequired;
                IsRecurringLicense = ContainingClientWindow.ClientProperties.IsRecurring;

                if (IsRecurringLicense) // Recurring licenses get live
                {
                    HasLiveLicense = true;
                }
            }

            // The downgrade changes the task object in memory only, and the message tells the user
            // to save; a task already in Standard mode is left alone and raises no message.
            if (!IsRecurringLicense && ContainingClientWindow.SelectedTask != null)
            {
                if (!LiveInstalled || !HasLiveLicense)
                {
                    BackupTaskConfiguration task = ContainingClientWindow.SelectedTask;
                    if (task.LiveBackupType != LiveBackupTypeEnum.Standard)
                    {
                        task.LiveBackupType = LiveBackupTypeEnum.Standard;
                        UiHelper.ShowMessage(ContainingClientWindow, "This task has been changed to Standard backup mode because your license does not support Live backup or Change Tracking.\n\nYou should save the configuration for this change to take effect", MessageBoxImage.Exclamation);
                    }
                }
            }

            // Live not installed    
            if (!LiveInstalled)
            {
                // Returning here leaves lblNoLive and lblRebootRequired in whatever state the XAML
                // gives them, because the license and reboot checks below are skipped.
                lblNoLiveInstalled.Visibility = Visibility.Visible;
                pnlLiveContent.Visibility = Visibility.Collapsed;
                cmbLiveType.IsEnabled = false;
                return;
            }
            // Live current
            lblNoLiveInstalled.Visibility = Visibility.Collapsed;

            if (HasLiveLicense)
            {
                lblNoLive.Visibility = Visibility.Collapsed;
                pnlLiveContent.Visibility = Visibility.Visible;
                // With Live installed and licensed but RebootRequired true, the content panel
                // stays visible while the combo is disabled and the reboot label explains why.
                if (RebootRequired)
                {
                    lblRebootRequired.Visibility = Visibility.Visible;
                    cmbLiveType.IsEnabled = false;
                }
            }
            else
            {
                lblNoLive.Visibility = Visibility.Visible;
                pnlLiveContent.Visibility = Visibility.Collapsed;
                cmbLiveType.IsEnabled = false;
            }
        }

        private void PopulateDropDowns()
        {
            UiHelper.PopulateItemsControl<LiveBackupTypeEnum, string>(cmbLiveType, BackupTaskConfiguration.GetLiveBackupTypeOptions());
        }

        private void cmbLiveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!bIgnore)
            {
                // The handler reads LiveBackupType from the task in the DataContext rather than
                // from the combo's selected item.
                var task = (BackupTaskConfiguration)DataContext;

                if (task.LiveBackupType == LiveBackupTypeEnum.ChangeTracking)
                {
                    // The warning appears only when verification was actually enabled; otherwise
                    // Change Tracking is accepted silently.
                    if (task.VerifyScheduleItem.Enabled)
                    {
                        UiHelper.ShowMessage(ContainingClientWindow, "Verification is not available for Live backup and has been disabled", MessageBoxImage.Exclamation);
                        task.VerifyScheduleItem.Enabled = false;
                    }
                }
                
                // Setting DataContext to null and back makes every binding in the control read the
                // task again, so the cleared verification setting is shown; bIgnore stops the
                // SelectionChanged events raised by this from running the check again.
                bIgnore = true;
                object dc = DataContext;
                DataContext = null;
                DataContext = dc;
                bIgnore = false;
            }
        }
    }
}
