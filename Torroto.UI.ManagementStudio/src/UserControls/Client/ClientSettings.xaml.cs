using System.Windows.Controls;

namespace Torroto.UI.ManagementStudio.UserControls.Client
{
  /// <summary>
  /// Interaction logic for ClientSettings.xaml
  /// </summary>
  public partial class ClientSettings : UserControl
  {
    /// <summary>
    /// Its markup holds only an empty grid, so nothing here needs wiring.
    /// </summary>
    public ClientSettings()
    {
      InitializeComponent();
    }
  }
}
