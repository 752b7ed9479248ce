/*
 * A dialog for manual activation. On opening it asks the client service for an activation request
 * for the license key and shows it; the user enters the response and Activate passes it to the
 * service. On success it shows the success label, sets status on the parent window and closes
 * after a one-second pause; otherwise it shows the failure label and stays open. Success records
 * the outcome for whoever opened the dialog.
 */
#pragma warning disable 1591

namespace Torroto.UI.ManagementStudio.UserControls
{
    using System.Windows;
    using System.Threading;
    using System.Windows.Controls;

    using Torroto.Core.ManagementServices;

    /// <summary>
	/// Interaction logic for ManualActivate.xaml
	/// </summary>
	public partial class ManualActivate : Window
	{
        #region Private fields
        private string sLicenseKey;
        private Torroto.Core.ManagementServices.IClientManagementService clientService;
        private ClientWindow parentWindow;
        #endregion

        #region Public properties

        public static readonly DependencyProperty ActivationRequestProperty = DependencyProperty.Register(
            "ActivationRequest", typeof(string), typeof(ManualActivate), new UIPropertyMetadata(""));
        public string ActivationRequest
        {
            get { return (string)GetValue(ActivationRequestProperty); }
            set { SetValue(ActivationRequestProperty, value); }
        }

        public static readonly DependencyProperty ActivationResponseProperty = DependencyProperty.Register(
            "ActivationResponse", typeof(string), typeof(ManualActivate), new UIPropertyMetadata(""));
        public string ActivationResponse
        {
            get { return (string)GetValue(ActivationResponseProperty); }
            set { SetValue(ActivationResponseProperty, value); }
        }

        public bool Success { get; set; }

        #endregion

        #region Constructors

        public ManualActivate(ClientWindow parentWindow, IClientManagementService clientService, string sLicenseKey)
		{
			this.InitializeComponent();

            this.sLicenseKey = sLicenseKey;
            this.clientService = clientService;
            this.parentWindow = parentWindow;
            this.Success = false;

            this.DataContext = this;

            try
            {
                // Any exception here is swallowed, so ActivationRequest keeps its registered
                // default of "".
                this.ActivationRequest = this.clientService.GetActivationRequest(sLicenseKey);
            }
            catch { }
        }

        #endregion

        #region Private methods

        private void ProcessActivation()
        {
            bool bResult = false;

            // Both labels are hidden first so repeated attempts show only the latest result.
            this.lblActivationSucceeded.Visibility = Visibility.Collapsed;
            this.lblActivationFailed.Visibility = Visibility.Collapsed;

            try
            {
                // An exception from the service leaves bResult false, so it is handled as a failed
                // activation.
                bResult = this.clientService.ManualActivate(this.ActivationResponse);
            }
            catch { }

            this.Success = bResult;

            if (this.Success)
            {
                this.lblActivationSucceeded.Visibility = Visibility.Visible;
                this.parentWindow.SetStatus("Activation succeeded");
                // Blocks the calling thread for one second before the dialog closes.
                Thread.Sleep(1000);
                this.Close();
            }
            else
            {
                this.lblActivationFailed.Visibility = Visibility.Visible;
            }            
        }

        #endregion

        #region Event Handlers

        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            this.ProcessActivation();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
