using System.Windows.Controls;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Common base for client screens; it adds nothing to TorrotoBaseUserControl.
    /// </summary>
    public class TorrotoClientUserControl : TorrotoBaseUserControl
    {
    }
}
