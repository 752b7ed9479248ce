using System.Windows.Controls;
using System.Windows.Input;
using Torroto.Cloud.Common.Services;
using Torroto.Core;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for FolderLocations.xaml
    /// </summary>
    public partial class FolderLocations : TorrotoServerUserControl
    {
        #region Properties

        /// <summary>
        /// Reads through to the containing server window on every access, so it always reflects
        /// that window's current service.
        /// </summary>
        internal IServerManagementService ServerManagementService { get { return ContainingServerWindow.ServerService; } }

        #endregion

        #region Constructor

        public FolderLocations(System.Windows.Window containingWindow)
        {
            this.ContainingWindow = containingWindow;
            // The data context is set before InitializeComponent so the bindings built from the
            // XAML resolve against the selected array from the start.
            this.DataContext = ContainingServerWindow.SelectedArray;
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the preview key down event for the spool size textbox.
        /// </summary>
        /// <param name="sender">The object invoking the event handler.</param>
        /// <param name="e">The event arguments.</param>
        private void txtSpoolSize_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marks the key handled, and so swallows it, unless it is a top-row digit or
            // Backspace; keypad digits, Delete and arrow keys are blocked as well.
            e.Handled = (e.Key > Key.D9 || e.Key < Key.D0) &&
                e.Key != Key.Back;
        }

        #endregion
    }
}
