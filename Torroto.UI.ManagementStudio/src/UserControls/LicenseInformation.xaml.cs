/*
 * Shows license details by binding to the containing client window's ClientProperties, which is
 * why ContainingWindow is assigned before DataContext.
 */
#pragma warning disable 1591

namespace Torroto.UI.ManagementStudio.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for LicenseInformation.xaml
	/// </summary>
    public partial class LicenseInformation : TorrotoClientUserControl
	{
		public LicenseInformation(Window containingWindow)
		{
			this.InitializeComponent();
			this.ContainingWindow = containingWindow;
            this.DataContext = this.ContainingClientWindow.ClientProperties;

        }

    }
}
