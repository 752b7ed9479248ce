/*
 * Hosts the versions view for a backup array; the constructor only loads its XAML and records the
 * owning window.
 */
using System.Windows;
using System.Windows.Controls;
using Torroto.UI.ManagementStudio.UserControls;

namespace Torroto.UI.ManagementStudio.UserControls
{
	/// <summary>
	/// Interaction logic for ArrayVersions.xaml
	/// </summary>
    public partial class ArrayVersions : TorrotoServerUserControl
    {
        public ArrayVersions(Window containingWindow)
        {
            this.InitializeComponent();
            ContainingWindow = containingWindow;
        }
    }
}
