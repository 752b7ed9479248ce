/*
 * Edits a MyTorrotoConfiguration bound as DataContext. The password box is copied into
 * config.Password by hand, because PasswordBox.Password is not a bindable property. Test sends the
 * username and password to the client service or the server service, depending on the flag passed
 * to the constructor, and shows whether the connection worked; any exception goes to an error
 * dialog. A hyperlink opens its target through the shell.
 */
#pragma warning disable 1591

namespace Torroto.UI.ManagementStudio.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Navigation;
    using Torroto.Core.Backup;
    using System.Diagnostics;

    /// <summary>
    /// Interaction logic for MyTorrotoSettings.xaml
    /// </summary>
    public partial class MyTorrotoSettings : TorrotoBaseUserControl
    {
        #region Private fields
        private bool bIsClient;
        #endregion
        #region Constructor

        public MyTorrotoSettings(Window window, MyTorrotoConfiguration config, bool bIsClient)
        {
            this.InitializeComponent();

            this.DataContext = config;
            this.ContainingWindow = window;
            this.bIsClient = bIsClient;
            // The box is prefilled only for a non-empty stored password; this assignment also
            // raises PasswordChanged, which writes the same value back.
            if (!string.IsNullOrEmpty(config.Password))
                this.txtPassword.Password = config.Password;
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((MyTorrotoConfiguration)this.DataContext).Password = this.txtPassword.Password;
        }

        #endregion

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starting a process with the link's absolute URI hands it to the system's default
            // handler; Handled stops further navigation.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        #region Private methods

        private void TestSettings()
        {
            bool bResult = false;

            MyTorrotoConfiguration config = (MyTorrotoConfiguration)this.DataContext;

            // ContainingClientWindow or ContainingServerWindow is used to match the flag, so the
            // flag must agree with the window type given.
            if (bIsClient)
            {
                bResult = this.ContainingClientWindow.ClientService.TestMyTorroto(config.Username, config.Password);
            }
            else
            {
                bResult = this.ContainingServerWindow.ServerService.TestMyTorroto(config.Username, config.Password);
            }

            if (bResult)
            {
                UiHelper.ShowMessage(this.ContainingClientWindow, "Connection succeeded", MessageBoxImage.Asterisk);
            }
            else
            {
                UiHelper.ShowMessage(this.ContainingClientWindow, "Connection failed", MessageBoxImage.Hand);
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Exceptions from either service call end up here and are shown instead of propagating out
        /// of the click.
        /// </summary>
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TestSettings();
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error testing settings");
            }
        }
        #endregion
    }
}
