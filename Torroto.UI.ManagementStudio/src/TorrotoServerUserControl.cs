using System.Windows.Controls;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// User control for Torroto Server
    /// </summary>
    public class TorrotoServerUserControl : TorrotoBaseUserControl
    {
    }
}
