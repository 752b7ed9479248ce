using System.Windows;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Modal picker for a file or folder on the connected machine, browsed through the service's
    /// IFileSystemBrowseService. The pick is left in SelectedFile or SelectedFolder; both stay null
    /// when the dialog is cancelled.
    /// </summary>
    public partial class FileFolderDialog : Window
    {
        public FileItem SelectedFile;
        public FolderItem SelectedFolder;

        /// <summary>
        /// The last folder the picker showed, so the next dialog can start there.
        /// </summary>
        public string LastFolder { get { return fileSelector.LastFolder; } }

        /// <summary>
        /// sServerName is shown as the title. bServer is true for the server console's callers;
        /// bLockedMode hides the path and volume boxes; sRootPath is not used by this picker.
        /// </summary>
        public FileFolderDialog(Window owner, IFileSystemBrowseService browseService, FileSelectorMode mode, string sServerName,
            bool bServer, bool bLockedMode, string sStartPath, string sRootPath = null)
        {
            InitializeComponent();
            if (owner != null && owner.IsVisible)
                Owner = owner;
            Title = sServerName;
            fileSelector.ContainingWindow = this;
            fileSelector.Initialize(browseService, mode, sStartPath, bLockedMode);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (fileSelector.Mode == FileSelectorMode.Folders)
            {
                // The clicked folder, or else the folder shown or typed in the path box (read from
                // the box itself: after Enter its binding has not yet updated SelectedPath).
                string sPath = fileSelector.txtSelectedPath.Text;
                if (fileSelector.SelectedFolder != null && fileSelector.SelectedFolder.Path == sPath)
                    SelectedFolder = fileSelector.SelectedFolder;
                else if (!string.IsNullOrWhiteSpace(sPath))
                    SelectedFolder = new FolderItem() { Path = sPath, Name = FileService.GetFileName(sPath, false) };
            }
            else
            {
                SelectedFile = fileSelector.SelectedFile;
            }
            DialogResult = true;
        }
    }
}
