/*
 * Network settings panel bound to the client configuration. The constructor fills the
 * encryption-type and key-size combo boxes, sets DataContext to ClientWindow.ClientConfig and
 * hands the management sub-control its part of that configuration. The encryption password box is
 * kept in step by hand: the stored value is copied in at construction and written back on each
 * change. Picking any encryption type but the first shows the password label, and the bandwidth
 * box resets invalid input to zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.UserControls
{
  public partial class GlobalNetworkSettings : TorrotoClientUserControl
  {
    /// <summary>
    /// Starts as Hidden, the metadata default. The selection handler switches it between Visible
    /// and Collapsed and copies it to the password label.
    /// </summary>
    public Visibility EncryptionVisibility
    {
      get { return (Visibility)GetValue(EncryptionVisibilityProperty); }
      set { SetValue(EncryptionVisibilityProperty, value); }
    }
    public static readonly DependencyProperty EncryptionVisibilityProperty =
      DependencyProperty.Register("EncryptionVisibility", typeof(Visibility), typeof(GlobalNetworkSettings),
      new UIPropertyMetadata(Visibility.Hidden));

    public GlobalNetworkSettings(Window containingWindow)
    {
      InitializeComponent();
      this.ContainingWindow = containingWindow;

      PopulateDropDowns();

      DataContext = ClientWindow.ClientConfig;
      ucManagementSettings.SetProperties(ContainingWindow, ClientWindow.ClientConfig.ManagementConfig);
      // A null or empty stored password leaves the box blank. Setting Password raises
      // PasswordChanged, which writes the same value back to the configuration.
      if (!string.IsNullOrEmpty(ClientWindow.ClientConfig.GlobalNetworkConfiguration.EncryptPassword))
        txtEncryptPassword.Password = ClientWindow.ClientConfig.GlobalNetworkConfiguration.EncryptPassword;
    }

    private void cmbEncryptionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Index 0 is the first option from GetEncryptionOptions. For example, index 1 makes the
      // label Visible, while index 0 makes it Collapsed.
      if (cmbEncryptionType.SelectedIndex != 0)
      {
        EncryptionVisibility = Visibility.Visible;
      }
      else
      {
        EncryptionVisibility = Visibility.Collapsed;
      }
      SetVisibility();
    }

    private void txtEncryptPassword_PasswordChanged(object sender, RoutedEventArgs e)
    {
      ClientWindow.ClientConfig.GlobalNetworkConfiguration.EncryptPassword = txtEncryptPassword.Password;
    }

    private void PopulateDropDowns()
    {
      UiHelper.PopulateItemsControl<EncryptionTypeEnum, string>(cmbEncryptionType, NetworkConfiguration.GetEncryptionOptions());
      UiHelper.PopulateItemsControl<int, int>(cmbKeySize, NetworkConfiguration.GetKeySizeOptions());
    }

    private void SetVisibility()
    {
      lblEncryptPassword.Visibility = EncryptionVisibility;
    }

    /// <summary>
    /// A valid entry such as "500" is left as typed, and this handler writes BandWidthLimit only
    /// when it resets it to 0. An entry such as "-5" parses but fails the sign check, so it is
    /// reset too.
    /// </summary>
    private void txtBandwidthLimit_TextChanged(object sender, TextChangedEventArgs e)
    {
      int limit = 0;
      // Text that is empty, non-numeric, negative or beyond Int32, such as "3000000000", is reset
      // to 0. Setting Text raises this handler again, but "0" parses, so it does not loop.
      if (!Int32.TryParse(txtBandwidthLimit.Text, out limit) || limit < 0)
      {
        ClientWindow.ClientConfig.GlobalNetworkConfiguration.BandWidthLimit = 0;
        txtBandwidthLimit.Text = "0";
        UiHelper.ShowError(ContainingWindow, "You must specify a valid number between 0 and " + Int32.MaxValue + " for bandwidth limit.");
      }
    }
  }
}
