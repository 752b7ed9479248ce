/*
 * Edits the backup array selected in the containing server window, with a menu of buttons that
 * switch which sub-view fills contentRegion. Six sub-views are built once in InitializeTabs and
 * then reused, so switching tabs keeps each view's state. The status view starts its refreshes as
 * soon as it is built. Each click handler first moves the highlight with SetHighlightedMenu and
 * then places its view into contentRegion's ContentMain.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torroto.UI.ManagementStudio.UserControls
{
	/// <summary>
	/// Interaction logic for EditArray.xaml
	/// </summary>
	public partial class BackupArray : TorrotoServerUserControl
	{
        /// <summary>
        /// This is the one button shown as highlighted; it stays null until the first
        /// SetHighlightedMenu call.
        /// </summary>
        TorrotoMenuButton activeButton = null;

        FolderLocations folderLocations = null;
        ArraySecurity arraySecurity = null;
        ArrayVersions arrayVersions = null;
        ArrayFiles arrayFiles = null;
        ArrayStatus arrayStatus = null;
        ArrayOptions arrayOptions = null;

        public BackupArray(Window containingWindow)
        {
            ContainingWindow = containingWindow;
            InitializeComponent();
            // The handler is attached before DataContext is assigned, so the assignment on the
            // next line raises it.
            DataContextChanged += new DependencyPropertyChangedEventHandler(BackupArray_DataContextChanged);
            DataContext = ContainingServerWindow.SelectedArray;
            SetHighlightedMenu(btnFolderLocations);
            InitializeTabs();
        }

        #region Event Handlers

        private void btnFolderLocations_Click(object sender, RoutedEventArgs e)
        {
            SetHighlightedMenu(sender as TorrotoMenuButton);
            // The sub-view fields are filled in the constructor's InitializeTabs call, so they are
            // not null by the time a click arrives.
            folderLocations.SetAsContent(contentRegion, "ContentMain");
        }

        private void btnSecurity_Click(object sender, RoutedEventArgs e)
        {
            SetHighlightedMenu(sender as TorrotoMenuButton);
            arraySecurity.SetAsContent(contentRegion, "ContentMain");
        }

        private void btnVersions_Click(object sender, RoutedEventArgs e)
        {
            SetHighlightedMenu(sender as TorrotoMenuButton);
            arrayVersions.SetAsContent(contentRegion, "ContentMain");
        }

        private void btnStatus_Click(object sender, RoutedEventArgs e)
        {
            SetHighlightedMenu(sender as TorrotoMenuButton);
            arrayStatus.SetAsContent(contentRegion, "ContentMain");
        }

        private void btnFiles_Click(object sender, RoutedEventArgs e)
        {
            SetHighlightedMenu(sender as TorrotoMenuButton);
            arrayFiles.SetAsContent(contentRegion, "ContentMain");
        }

        private void btnAdvanced_Click(object sender, RoutedEventArgs e)
        {
            SetHighlightedMenu(sender as TorrotoMenuButton);
            arrayOptions.SetAsContent(contentRegion, "ContentMain");
        }
        #endregion

        #region Helpers

        /// <summary>
        /// The button must not be null. The click handlers cast sender with "as", so they must be
        /// attached only to TorrotoMenuButton instances.
        /// </summary>
        private void SetHighlightedMenu(TorrotoMenuButton button)
        {
            // Clearing the previous button keeps a single highlight; if the same button is passed
            // again, it ends up still highlighted.
            if (activeButton != null)
                activeButton.IsHighlighted = false;
            button.IsHighlighted = true;
            activeButton = button;
        }

        private void InitializeTabs()
        {
            // Each sub-view receives this control's server window, because sub-views such as
            // ArraySecurity and ArrayStatus call the server through it while they are being
            // constructed.
            folderLocations = new FolderLocations(ContainingServerWindow);
            arraySecurity = new ArraySecurity(ContainingServerWindow);
            arrayVersions = new ArrayVersions(ContainingServerWindow);
            arrayFiles = new ArrayFiles(ContainingServerWindow);
            arrayStatus = new ArrayStatus(ContainingServerWindow);
            arrayOptions = new ArrayOptions(ContainingServerWindow);

            //Set initial tab
            SetHighlightedMenu(btnFolderLocations);
            // The first view is assigned to ContentMain directly instead of through SetAsContent.
            contentRegion.ContentMain = folderLocations;
        }

        #endregion

        private void cmbSwitchArray_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void BackupArray_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
