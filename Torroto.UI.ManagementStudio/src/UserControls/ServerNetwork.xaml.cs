/*
 * Network settings page of the server window. The encryption type and key size lists are filled
 * from NetworkConfiguration, and the other fields bind through DataContext to ServerConfig.
 * PasswordBox.Password is not a dependency property, so the encryption password is copied into the
 * box once at construction and copied back on every change.
 */
using System.Windows;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Server network settings: edits ServerConfig.NetworkConfig, which the window's Save sends.
    /// </summary>
    public partial class ServerNetwork : TorrotoServerUserControl
    {
        public ServerNetwork(Window containingWindow)
        {
            InitializeComponent();
            ContainingWindow = containingWindow;
            UiHelper.PopulateItemsControl<EncryptionTypeEnum, string>(cmbEncryptionType, NetworkConfiguration.GetEncryptionOptions());
            UiHelper.PopulateItemsControl<int, int>(cmbKeySize, NetworkConfiguration.GetKeySizeOptions());
            DataContext = ContainingServerWindow.ServerConfig;
            // Sets the box only when a password is stored. Setting it raises PasswordChanged,
            // which writes the same value back.
            if (!string.IsNullOrEmpty(ContainingServerWindow.ServerConfig.NetworkConfig.EncryptPassword))
                txtEncryptPassword.Password = ContainingServerWindow.ServerConfig.NetworkConfig.EncryptPassword;
        }

        private void txtEncryptPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Each change stores the box's current text, so clearing the box stores an empty
            // string.
            ContainingServerWindow.ServerConfig.NetworkConfig.EncryptPassword = txtEncryptPassword.Password;
        }
    }
}
