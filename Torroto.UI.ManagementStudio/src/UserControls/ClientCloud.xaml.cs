/*
 * Cloud-credential panel that can sit in either a client window or a server window. Each
 * credential handler checks whether ContainingWindow is a ClientWindow to pick the client or the
 * server configuration's CloudConfig, and calls RefreshContext after changing the stored key pair.
 * The hyperlink handler opens the clicked link and shows a message if that fails.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Torroto.UI.ManagementStudio.Dialogs;
namespace Torroto.UI.ManagementStudio.UserControls
{
  /// <summary>
  /// Interaction logic for ClientCloud.xaml
  /// </summary>
  public partial class ClientCloud : TorrotoClientUserControl
  {
    public ClientCloud(Window containingWindow)
    {
      InitializeComponent();
      this.ContainingWindow = containingWindow;
    }
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      try
      {
        // Hands the link's absolute URI to Process.Start; Handled is set only when that call does
        // not throw, and any failure ends in the message below instead.
        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
        e.Handled = true;
      }
      catch (System.Exception)
      {
        UiHelper.ShowMessage(ContainingWindow, "Unable to open web browser", MessageBoxImage.Hand);
      }
    }

    private void btnChangeCredentials_Click(object sender, RoutedEventArgs e)
    {
      ActivateDialog activateDialog;
      // Any window that is not a ClientWindow is treated as a server window. The dialog is
      // prefilled with the key ID and secret stored in the matching CloudConfig.
      if (ContainingWindow is ClientWindow)
      {
        activateDialog = new ActivateDialog(ContainingClientWindow, true);
        activateDialog.AccessKeyID = ClientWindow.ClientConfig.CloudConfig.AccessKeyID;
        activateDialog.AccessKeySecret = ClientWindow.ClientConfig.CloudConfig.AccessKeySecret;
      }
      else
      {
        activateDialog = new ActivateDialog(ContainingServerWindow, true);
        activateDialog.AccessKeyID = ContainingServerWindow.ServerConfig.CloudConfig.AccessKeyID;
        activateDialog.AccessKeySecret = ContainingServerWindow.ServerConfig.CloudConfig.AccessKeySecret;
      }
      // ShowDialog blocks until the dialog closes, so RefreshContext runs only after any change
      // made there.
      activateDialog.ShowDialog();

      RefreshContext();
    }

    private void btnClearCredentials_Click(object sender, RoutedEventArgs e)
    {
      if (ContainingWindow is ClientWindow)
      {
        // Both fields are set to empty strings rather than null, then the view is refreshed.
        ClientWindow.ClientConfig.CloudConfig.AccessKeyID = String.Empty;
        ClientWindow.ClientConfig.CloudConfig.AccessKeySecret = String.Empty;
      }
      else
      {
        ContainingServerWindow.ServerConfig.CloudConfig.AccessKeyID = String.Empty;
        ContainingServerWindow.ServerConfig.CloudConfig.AccessKeySecret = String.Empty;
      }
      RefreshContext();
    }
  }
}
