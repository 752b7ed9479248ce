/*
 * Runs the activation dialog for a containing window, which is either a ClientWindow or a
 * ServerWindow. The intro panel leads to a cloud, license-key or free-trial panel by switching
 * Visibility, and Back returns to the intro. Cloud activation calls the container's ConnectToCloud
 * and checks the returned ApplyCloudSettingsOutput. Key, trial and manual activation go through
 * the ClientWindow's ClientService, and the dialog just closes when the container is not a
 * ClientWindow. LicenseKey, AccessKeyID and AccessKeySecret are copied into the fields on Loaded,
 * so they must be set before the dialog is shown.
 */
namespace Torroto.UI.ManagementStudio.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Torroto.UI.ManagementStudio.UserControls;
    using Torroto.Core.ManagementServices;

    /// <summary>
    /// Interaction logic for ActivateDialog.xaml
    /// </summary>
    public partial class ActivateDialog : TorrotoBaseWindow
    {
        /// <summary>
        /// The window that opened the dialog. Its runtime type decides which ConnectToCloud is
        /// called and whether the license actions run at all.
        /// </summary>
        private TorrotoBaseWindow ContainingWindow;
        
        /// <summary>
        /// InitializeComponent must run before SetToCloudActivate so the panels exist. When bCloud
        /// is true, the dialog opens on the cloud panel in connect-only mode.
        /// </summary>
        public ActivateDialog(TorrotoBaseWindow window, bool bCloud = false)
        {
            this.ContainingWindow = window;
            InitializeComponent();
            this.DataContext = this;

            if (bCloud) {
                this.CloudConnectOnly = true;
                SetToCloudActivate();
            }

        }
    
    	#region Properties

        /// <summary>
        /// Null when the container is not a ClientWindow.
        /// </summary>
        private ClientWindow clientWindow 
        {
            get
            {
                return this.ContainingWindow as ClientWindow;
            }
        }

        private ServerWindow serverWindow
        {
            get
            {
                return this.ContainingWindow as ServerWindow;
            }
        }

        /// <summary>
        /// The client configuration is read from a static on ClientWindow. Any other container is
        /// read as a ServerWindow through its instance ServerConfig.
        /// </summary>
        private Torroto.Core.Backup.CloudConfiguration CloudConfig
        {
            get
            {
                if (this.ContainingWindow is ClientWindow)
                {
                    return ClientWindow.ClientConfig.CloudConfig;
                }
                else
                {
                    return this.serverWindow.ServerConfig.CloudConfig;
                }
            }
        }

        public string LicenseKey { get; set; }
        public string AccessKeyID { get; set; }
        public string AccessKeySecret { get; set; }

        /// <summary>
        /// Dependency property with a default of false. ActivateWithCloud uses it to choose whether
        /// success means activation or only reaching the cloud console.
        /// </summary>
        public static readonly DependencyProperty CloudConnectOnlyProperty =
            DependencyProperty.Register("CloudConnectOnly", typeof(bool), typeof(ActivateDialog), new PropertyMetadata(false));
        public bool CloudConnectOnly 
        {
            get
            {
                return (bool)GetValue(CloudConnectOnlyProperty); 
            }
            set  
            {
                SetValue(CloudConnectOnlyProperty, value); 
            } 
        }
    

        #endregion
    	private void btnActivateWithCloud_Click(object sender, RoutedEventArgs e)
        {
            SetToCloudActivate();
        }
    	private void btnActivateWithKey_Click(object sender, RoutedEventArgs e)
        {
            this.pnlActivateIntro.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateWithKey.Visibility = System.Windows.Visibility.Visible;
            this.txtLicenseKey.Focus();
        }
    	private void btnActivateFreeTrial_Click(object sender, RoutedEventArgs e)
        {
            this.pnlActivateIntro.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateFreeTrial.Visibility = System.Windows.Visibility.Visible;
            this.btnActivateTrial.Focus();
        }
    	private void btnActivateLater_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        internal void SetToCloudActivate()
        {
            this.pnlActivateIntro.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateWithCloud.Visibility = System.Windows.Visibility.Visible;
            this.txtCloudEmail.Focus();
        }
        /// <summary>
        /// The wait cursor covers the blocking call, and the finally block restores the arrow even
        /// if the call throws.
        /// </summary>
        private void btnActivateCloud_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetCursor(Cursors.Wait);
                this.ActivateWithCloud();
            }
            finally
            {
                this.SetCursor(Cursors.Arrow);
            }
        }

        private void ActivateWithCloud() {

            ApplyCloudSettingsOutput result = null;

            // The same email and password are passed to whichever window type holds the dialog.
            if (this.ContainingWindow is ClientWindow)
            {
                result = this.clientWindow.ConnectToCloud(this, this.txtCloudEmail.Text, this.pwdCloudPassword.Password);
            }
            else
            {
                result = this.serverWindow.ConnectToCloud(this, this.txtCloudEmail.Text, this.pwdCloudPassword.Password);
            }

            // In full activation, ActivationSuccess decides the result. HasCloudConsole without
            // activation means the credentials worked but the subscription lacks cloud storage.
            // Anything else is reported as a credential or connection problem, and the dialog
            // stays open so the user can retry.
            if (!this.CloudConnectOnly)
            {
                if (result.ActivationSuccess)
                {
                    UiHelper.ShowMessage(this, "Activation succeeded.", MessageBoxImage.None);
                    this.Close();
                }
                else if (result.HasCloudConsole)
                {
                    UiHelper.ShowError(this, "Your subscription does not support activation. \n\n You need to have cloud storage as part of your Torroto Cloud subscription in order to activate using cloud credentials.");
                }
                else
                {
                    UiHelper.ShowError(this, "Unable to activate.  Please check your credentials and try again.\n\nContact support@backupvendor.example if this problem perists.");
                }
            }
            else
            {

                // Connect-only mode ignores ActivationSuccess and closes only when HasCloudConsole
                // is true.
                if (result.HasCloudConsole)
                {
                    UiHelper.ShowMessage(this, "Cloud connection succeeded.", MessageBoxImage.None);
                    this.Close();
                }
                else
                {
                    UiHelper.ShowError(this, "Unable to connect.  Please check your credentials and try again.\n\nContact support@backupvendor.example if this problem perists.");
                }


            }

        }
    	private void btnActivateKey_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetCursor(Cursors.Wait);
                this.ActivateKey();
            }
            finally
            {
                this.SetCursor(Cursors.Arrow);
            }
                
        }

        private void ActivateKey() {
            bool activateSuccess = false;
            
            ClientWindow ownerWindow = this.ContainingWindow as ClientWindow;

            if(ownerWindow == null){
                this.Close();
                return;
            } 

            // A blank or whitespace key activates a trial instead of being rejected.
            if(string.IsNullOrWhiteSpace(this.txtLicenseKey.Text)){
                activateSuccess = ownerWindow.ClientService.ActivateTrial();
            }else{
                activateSuccess = ownerWindow.ClientService.ActivateLicense(this.txtLicenseKey.Text);
            }

            if (activateSuccess)
            {
                // The owner refreshes its client properties before the success message, so its
                // display shows the new license state.
                ownerWindow.UpdateClientProperties();
                UiHelper.ShowMessage(this, "Activation succeeded", MessageBoxImage.Asterisk);
                ownerWindow.SetStatus("Activation succeeded");
                this.Close();
                this.lblManualActivate.Visibility = System.Windows.Visibility.Hidden;

            }
            else
            {
                ownerWindow.SetStatusError("Activation failed");
                // A failure reveals the manual-activation link, which leads to
                // lnkManualActivate_Click.
                this.lblManualActivate.Visibility = System.Windows.Visibility.Visible;
                UiHelper.ShowMessage(this, "Activation failed.\n Make sure the license key is correct and check your network connection.", MessageBoxImage.Error);
            }

        }
    	private void lnkManualActivate_Click(object sender, RoutedEventArgs e)
        {
            ClientWindow ownerWindow = this.ContainingWindow as ClientWindow;

            if(ownerWindow == null){
                this.Close();
                return;
            }

            // The typed key is passed on to ManualActivate. ShowDialog blocks until that dialog
            // closes, and UpdateClientProperties then runs whether or not it succeeded.
            ManualActivate manualDialog = new ManualActivate(ownerWindow, ownerWindow.ClientService, this.txtLicenseKey.Text);
            manualDialog.ShowDialog();

            ownerWindow.UpdateClientProperties();
            if (manualDialog.Success)
            {
                UiHelper.ShowMessage(this, "Activation succeeded", MessageBoxImage.Asterisk);
                ownerWindow.SetStatus("Activation succeeded");
                this.Close();
            }
        }
    	private void btnExplainCloud_Click(object sender, RoutedEventArgs e)
        {
            TextDialog td = new TextDialog();
            td.ShowDialog();
        }

    	private void btnActivateTrial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetCursor(Cursors.Wait);
                this.ActivateFreeTrial();
            }
            finally
            {
                this.SetCursor(Cursors.Arrow);
            }
            

        }

        /// <summary>
        /// Follows the same pattern as ActivateKey but always asks for a trial. A failure reveals
        /// the trial's own manual-activation link.
        /// </summary>
        private void ActivateFreeTrial() {
            ClientWindow ownerWindow = this.ContainingWindow as ClientWindow;
            if(ownerWindow == null) 
            {
                this.Close();
                return;
            }

            bool activateSuccess = false;
            activateSuccess = ownerWindow.ClientService.ActivateTrial();
            if (activateSuccess)
            {
                ownerWindow.UpdateClientProperties();
                UiHelper.ShowMessage(this, "Activation succeeded", MessageBoxImage.Asterisk);
                ownerWindow.SetStatus("Activation succeeded");
                this.Close();
                this.lblManualActivate.Visibility = System.Windows.Visibility.Hidden;

            }
            else
            {
                ownerWindow.SetStatusError("Activation failed");
                this.lblManualActivateTrial.Visibility = System.Windows.Visibility.Visible;
                UiHelper.ShowMessage(this, "Activation failed.\n Please check your network connection.", MessageBoxImage.Error);
            }

        }
    	private void lnkManualActivateTrial_Click(object sender, RoutedEventArgs e)
        {
            ClientWindow ownerWindow = this.ContainingWindow as ClientWindow;
            if(ownerWindow == null) 
            {
                this.Close();
                return;
            } 

            ManualActivate manualDialog = null;
            // A manual trial activation starts with no license key.
            manualDialog = new ManualActivate(ownerWindow, ownerWindow.ClientService, string.Empty);
            manualDialog.ShowDialog();

            ownerWindow.UpdateClientProperties();
            if (manualDialog.Success)
            {
                UiHelper.ShowMessage(this, "Activation succeeded", MessageBoxImage.Asterisk);
                ownerWindow.SetStatus("Activation succeeded");
                this.Close();
            }
        }
    	/// <summary>
    	/// Collapses both the intro and trial panels before showing the cloud panel, so it works
    	/// from either one.
    	/// </summary>
    	private void lnkCloudActivate_Click(object sender, RoutedEventArgs e)
        {
            this.pnlActivateIntro.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateFreeTrial.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateWithCloud.Visibility = System.Windows.Visibility.Visible;
        }
    	/// <summary>
    	/// Collapses every sub-panel, so whichever one was open is hidden before the intro returns.
    	/// </summary>
    	private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.pnlActivateFreeTrial.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateWithCloud.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateWithKey.Visibility = System.Windows.Visibility.Collapsed;
            this.pnlActivateIntro.Visibility = System.Windows.Visibility.Visible;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This runs on Loaded so that ActualWidth and ActualHeight are known for centring.
        /// Example: container Left 100, Width 800 and dialog ActualWidth 400 give Left 300.
        /// AccessKeySecret falls back to an empty string before it reaches the PasswordBox.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtLicenseKey.Text = this.LicenseKey;
            this.txtCloudEmail.Text = this.AccessKeyID;
            this.pwdCloudPassword.Password = this.AccessKeySecret ?? string.Empty;
            this.Left = this.ContainingWindow.Left + (this.ContainingWindow.Width - this.ActualWidth) / 2;
            this.Top = this.ContainingWindow.Top + (this.ContainingWindow.Height - this.ActualHeight) / 2;
        }

    
    
    }
}
