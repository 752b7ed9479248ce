/*
 * Edits a NotificationConfiguration, fills the notification-type combo box and sends a test email.
 * IsServer is derived from whether the containing window is a server window. BeginTestEmail
 * disables the Test button, shows progress, stores the configuration in a field and hands
 * TestEmail and EndTestEmail to RunAction; EndTestEmail re-enables the button, hides progress and
 * reports the result. The fields hold state shared between these steps.
 */
namespace Torroto.UI.ManagementStudio.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Torroto.Core.Backup;
    using Torroto.Core.Services;

    /// <summary>
    /// Interaction logic for Notifications.xaml
    /// </summary>
    public partial class Notifications : TorrotoBaseUserControl
    {
        #region Private fields

        private EmailTestResult emailTestResult;
        private NotificationConfiguration notificationConfig;
        private bool bIsServer;
        #endregion

        #region Public properties

        public static readonly DependencyProperty IsServerProperty = DependencyProperty.Register(
            "IsServer", typeof(Boolean), typeof(Notifications), new UIPropertyMetadata(false));
        public Boolean IsServer
        {
            get { return (Boolean)GetValue(IsServerProperty); }
            set { SetValue(IsServerProperty, value); }
        }

        #endregion

        #region Constructors

        public Notifications(Window containingWindow, NotificationConfiguration notificationConfig)
        {
            this.InitializeComponent();

            this.ContainingWindow = containingWindow;
            // Must follow the ContainingWindow assignment, since ContainingServerWindow is read
            // from it.
            this.IsServer = ContainingServerWindow != null;

            this.DataContext = notificationConfig;
            // Prefilling raises PasswordChanged, which writes the same value back into the
            // configuration.
            if (!string.IsNullOrEmpty(notificationConfig.Password))
                this.txtPassword.Password = notificationConfig.Password;
                
            UiHelper.PopulateItemsControl(this.cmbNotification, 
                NotificationConfiguration.GetBackupNotificationTypeOptions());
        }
        
        #endregion

        #region UI Control event handlers

        private void btnTestEmail_Click(object sender, RoutedEventArgs e)
        {
            // Copies the dependency property into a plain field, so TestEmail reads fields only
            // and never touches the control's properties or DataContext.
            this.bIsServer = IsServer;
            this.BeginTestEmail();
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((NotificationConfiguration)this.DataContext).Password = this.txtPassword.Password;
        }
        #endregion

        #region Methods

        private void BeginTestEmail()
        {
            this.btnTestEmail.IsEnabled = false;
            this.ContainingTorrotoWindow.ShowStatusProgress();
            this.ContainingTorrotoWindow.SetStatus("Sending test email");

            // Captured here for TestEmail to send.
            this.notificationConfig = (NotificationConfiguration)this.DataContext;

            this.RunAction(TestEmail, EndTestEmail);
        }

        private void TestEmail()
        {
            if (bIsServer)
            {
                emailTestResult = this.ContainingServerWindow.ServerService.SendTestEmail(notificationConfig);
            }
            else
            {
                emailTestResult = this.ContainingClientWindow.ClientService.SendTestEmail(notificationConfig);
            }
        }

        private void EndTestEmail()
        {
            this.ContainingTorrotoWindow.HideStatusProgress();
            // Re-enables the button through SetUiProperty instead of setting IsEnabled directly.
            this.ContainingTorrotoWindow.SetUiProperty("IsEnabled", this.btnTestEmail, true);

            if (emailTestResult == null)
            {
                // A null result is replaced with a new EmailTestResult so the checks below don't
                // hit null; its Result then decides which branch runs.
                emailTestResult = new EmailTestResult();
            }

            if (emailTestResult.Result)
            {
                UiHelper.ShowMessage(this.ContainingWindow, "Test email sent");
                this.ContainingTorrotoWindow.SetStatus("Test email sent");
            }
            else
            {
                // The same failure text, including the service's ErrorText, goes to both the error
                // dialog and the status bar.
                UiHelper.ShowError(this.ContainingWindow, string.Format("Email test failed. {0}", emailTestResult.ErrorText));
                this.ContainingTorrotoWindow.SetStatusError(string.Format("Email test failed. {0}", emailTestResult.ErrorText));
            }
        }
        #endregion
    }
}
