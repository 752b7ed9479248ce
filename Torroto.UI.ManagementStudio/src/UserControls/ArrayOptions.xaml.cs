/*
 * A user control that loads its XAML layout and records its containing window. Its code-behind has
 * no other behaviour.
 */
using System.Windows;
using System.Windows.Controls;

using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for ArrayOptions.xaml
    /// </summary>
    public partial class ArrayOptions : TorrotoServerUserControl
    {
        public ArrayOptions(Window containingWindow)
        {
            InitializeComponent();
            ContainingWindow = containingWindow;
        }
    }
}
