/*
 * Edits a ManagementConfiguration by making it the DataContext. The window and configuration can
 * be passed to the constructor or, after the parameterless constructor, supplied later through
 * SetProperties; both paths refresh the bindings after setting them.
 */
#pragma warning disable 1591

namespace Torroto.UI.ManagementStudio.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
	
	using Torroto.Core.Backup;

	/// <summary>
	/// Interaction logic for ManagementSettings.xaml
	/// </summary>
    public partial class ManagementSettings : TorrotoBaseUserControl
	{
        #region Constructor

        /// <summary>
        /// Leaves ContainingWindow and DataContext unset until SetProperties is called.
        /// </summary>
        public ManagementSettings()
        {
            this.InitializeComponent();
        }

		public ManagementSettings(Window containingWindow, ManagementConfiguration managementConfig)
		{
			this.InitializeComponent();

            this.ContainingWindow = containingWindow;
            this.DataContext = managementConfig;
            this.RefreshContext();
		}

		#endregion
        #region Public properties

        public void SetProperties(Window containingWindow, ManagementConfiguration managementConfig)
        {
            this.ContainingWindow = containingWindow;
            this.DataContext = managementConfig;
            this.RefreshContext();
        }
        #endregion
    }
}
