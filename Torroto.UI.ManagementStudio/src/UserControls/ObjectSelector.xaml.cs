/*
 * Hosts the ObjectSelector layout as a client user control; the constructor only loads the markup.
 */
#pragma warning disable 1591

namespace Torroto.UI.ManagementStudio.UserControls
{
	using System.Windows;
	using System.Windows.Controls;

    /// <summary>
	/// Interaction logic for ObjectSelector.xaml
	/// </summary>
    public partial class ObjectSelector : TorrotoClientUserControl
	{
		public ObjectSelector()
		{
			this.InitializeComponent();
		}
	}
}
