using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services;
using Torroto.UI.ManagementStudio;
using Ionic.Utils;


namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for TaskFilesAndFolders.xaml
    /// </summary>
    public partial class TaskFilesAndFolders : TorrotoClientUserControl
    {
        /// <summary>
        /// The job currently being edited.
        /// </summary>
        internal BackupTaskConfiguration Task { get { return this.ContainingClientWindow.SelectedTask; } }
        /// <summary>
        /// Passed to the server-side browse dialog so it can list files and folders on the
        /// connected server.
        /// </summary>
        internal IClientManagementService ClientManagementService;

        /// <summary>
        /// Start folder for the server-side browse dialog. It is updated only after a pick is
        /// actually added, so a cancelled or duplicate pick keeps the previous start folder.
        /// </summary>
        private string sLastBrowseFolder = @"C:\";
        /// <summary>
        /// Last folder picked in the local folder dialog. It is empty until the first pick, so that
        /// dialog opens at its own default.
        /// </summary>
        private string sLastPath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskFilesAndFolders"/> class.
        /// </summary>
        /// <param name="clientManagementService">The client management service.</param>
        public TaskFilesAndFolders(Window containingWindow, IClientManagementService clientManagementService)
        {
            // Must run before RefreshList, which fills lstFiles, a control this call creates.
            InitializeComponent();
            this.ClientManagementService = clientManagementService;
            this.ContainingWindow = containingWindow;
            this.RefreshList();

            // lstFiles is filled by hand rather than bound, so it has to be rebuilt whenever the
            // data context changes.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(TaskFilesAndFolders_DataContextChanged);
            this.chkNoSnapshot.Visibility = this.VisibleForClientVersion2106;
        }

        #region Methods

        private void TaskFilesAndFolders_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.RefreshList();
        }

        private void btnAddFile_Click(object sender, RoutedEventArgs e)
        {
            // Holding either Shift key forces the server-side browse dialog even when connected to
            // the local machine.
            var shiftPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            
            if (ConnectedToLocalServer && !shiftPressed)
            {
                this.AddFileOnLocalServer();
            }
            else
            {
                this.AddFileOnRemoteServer();
            }
        }

        private void btnExpandView_Click(object sender, RoutedEventArgs e)
        {
            // NaN is WPF's Auto height, so the list grows to fit all its items.
            this.lstFiles.Height = double.NaN;
        }

        /// <summary>
        /// Handles the Click event of the btnAddFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            var shiftPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            if (ConnectedToLocalServer && !shiftPressed)
            {
                AddFolderOnLocalServer();
            }
            else
            {
                AddFolderOnRemoteServer();
            }
        }

        /// <summary>
        /// Refreshes the file and folder list box.
        /// </summary>
        private void RefreshList()
        {
            // Clears first because items are added by hand. Folders are always listed before
            // files.
            this.lstFiles.Items.Clear();
            this.Task.FilesAndFolders.Folders.ForEach(folder => this.lstFiles.Items.Add(folder));
            this.Task.FilesAndFolders.Files.ForEach(file => this.lstFiles.Items.Add(file));
        }

        /// <summary>
        /// Handles the Click event of the btnDelete control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // If items were selected.
            if (this.lstFiles.SelectedItems != null)
            {
                // Go throuht each of the items and delete them.
                foreach (object item in this.lstFiles.SelectedItems)
                {
                    // lstFiles mixes FolderItem and FileItem entries, so each is removed from its
                    // own collection. Any other item type is ignored.
                    if (item is FolderItem)
                    {
                        this.Task.FilesAndFolders.Folders.Remove(item as FolderItem);
                    }
                    else if (item is FileItem)
                    {
                        this.Task.FilesAndFolders.Files.Remove(item as FileItem);
                    }
                }
                // lstFiles is not bound to the task, so removals only show after a rebuild.
                this.RefreshList();
            }
        }

        /// <summary>
        /// Handles the Click event of the AddExcludeFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAddExcludeFile_Click(object sender, RoutedEventArgs e)
        {
            // Cancelled, empty or whitespace-only input is ignored.
            string sValue = UiHelper.GetStringFromUser("Enter file details:", this.ContainingWindow);
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                // Make sure there is no duplicate.
                IEnumerable<string> duplicates = Task.ExcludeFiles.Where(f => TextService.StringsEqual(sValue, f));
                // Duplicates under TextService.StringsEqual are dropped silently, with no message.
                if (duplicates.Count() == 0)
                {
                    Task.ExcludeFiles.Add(sValue);
                    // These lists are bound rather than filled by hand, so the context is
                    // refreshed to make the bound list pick up the change.
                    this.RefreshContext();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the RemoveExcludeFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnRemoveExcludeFile_Click(object sender, RoutedEventArgs e)
        {
            if (lstExcludedFiles.SelectedValue != null)
            {
                string sValue = lstExcludedFiles.SelectedValue as string;
                // RemoveAll drops every entry that StringsEqual matches with the selection, not
                // only the selected row.
                Task.ExcludeFiles.RemoveAll(f => TextService.StringsEqual(sValue, f));
                this.RefreshContext();
            }
        }

        /// <summary>
        /// Handles the Click event of the AddExcludeFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAddExcludeFolder_Click(object sender, RoutedEventArgs e)
        {
            string sValue = UiHelper.GetStringFromUser("Enter folder name:", this.ContainingWindow);
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                // Make sure there is no duplicate.
                IEnumerable<string> duplicates = Task.ExcludeFolders.Where(f => TextService.StringsEqual(sValue, f));
                if (duplicates.Count() == 0)
                {
                    Task.ExcludeFolders.Add(sValue);
                    this.RefreshContext();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the RemoveExcludeFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnRemoveExcludeFolder_Click(object sender, RoutedEventArgs e)
        {
            if (lstExcludedFolders.SelectedValue != null)
            {
                string sValue = lstExcludedFolders.SelectedValue as string;
                Task.ExcludeFolders.RemoveAll(f => TextService.StringsEqual(sValue, f));
                this.RefreshContext();
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAddIgnoreTimestamp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAddIgnoreTimestamp_Click(object sender, RoutedEventArgs e)
        {
            string sValue = UiHelper.GetStringFromUser("Enter file details:", this.ContainingWindow);
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                // Make sure there is no duplicate.
                IEnumerable<string> duplicates = Task.IgnoreTimestampFiles.Where(f => TextService.StringsEqual(sValue, f));
                if (duplicates.Count() == 0)
                {
                    Task.IgnoreTimestampFiles.Add(sValue);
                    this.RefreshContext();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnRemoveIgnoreTimestamp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnRemoveIgnoreTimestamp_Click(object sender, RoutedEventArgs e)
        {
            if (lstIgnoreTimestampFiles.SelectedValue != null)
            {
                string sValue = lstIgnoreTimestampFiles.SelectedValue as string;
                Task.IgnoreTimestampFiles.RemoveAll(f => TextService.StringsEqual(sValue, f));
                this.RefreshContext();
            }
        }

        #endregion

		#region Private Helper Methods

        /// <summary>
        /// Returns true if the client is connected to a server running on thie local machine.
        /// </summary>
        private bool ConnectedToLocalServer {
            get {
                if (ContainingClientWindow.ServerName.ToLower() == "localhost" || ContainingClientWindow.ServerName == "127.0.0.1") {
                    return true;
                } else {
                    return false;
                }
            }
        }

        private void AddFileOnRemoteServer() {
            FileFolderDialog dlg = new FileFolderDialog(this.ContainingWindow, ClientManagementService, FileSelectorMode.Files, ContainingClientWindow.ServerName, false, false, sLastBrowseFolder);
            dlg.ShowDialog();
            // A cancelled dialog leaves SelectedFile null or its path blank, and then nothing is
            // added.
            if (dlg.SelectedFile != null && !string.IsNullOrWhiteSpace(dlg.SelectedFile.Path)) {
                // Paths are compared case-insensitively, e.g. "C:\Data\a.txt" matches
                // "c:\data\A.TXT".
                if (Task.FilesAndFolders.Files.Where(f => f.Path.ToLower() == dlg.SelectedFile.Path.ToLower()).Count() == 0) {
                    Task.FilesAndFolders.Files.Add(dlg.SelectedFile);
                    this.RefreshList();
                    this.sLastBrowseFolder = dlg.LastFolder;
                }
            }
        }

        private void AddFileOnLocalServer() {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            // Multiple files can be picked at once. Each one is checked for duplicates on its own.
            ofd.Multiselect = true;
            // Existence and name checks are off, so a path that does not exist yet can be typed in
            // and kept.
            ofd.CheckFileExists = false;
            ofd.CheckPathExists = false;
            ofd.ValidateNames = false;
            System.Windows.Forms.DialogResult dr = ofd.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK) {
                foreach (string sFile in ofd.FileNames) {
                    // A file that is already in the list is skipped without a message, and the
                    // rest of the selection is still added.
                    if (Task.FilesAndFolders.Files.Where(f => f.Path.ToLower() == sFile.ToLower()).Count() == 0) {
                        Task.FilesAndFolders.Files.Add(new FileItem() {
                            Name = FileService.GetFileName(sFile, false),
                            Path = sFile,
                            Extension = FileService.GetExtension(sFile)
                        });
                    }
                }
                // The list is rebuilt only on OK. A cancel changes nothing.
                this.RefreshList();
            }            
        }

        private void AddFolderOnRemoteServer() {
            FileFolderDialog dlg = new FileFolderDialog(this.ContainingWindow, ClientManagementService, FileSelectorMode.Folders, ContainingClientWindow.ServerName, false, false, sLastBrowseFolder);
            dlg.ShowDialog();
            if (dlg.SelectedFolder != null && !string.IsNullOrWhiteSpace(dlg.SelectedFolder.Path)) {
                if (Task.FilesAndFolders.Folders.Where(f => f.Path.ToLower() == dlg.SelectedFolder.Path.ToLower()).Count() == 0) {
                    Task.FilesAndFolders.Folders.Add(dlg.SelectedFolder);
                    this.lstFiles.Items.Clear();
                    this.RefreshList();
                    this.sLastBrowseFolder = dlg.LastFolder;
                } 
            }
        }

        private void AddFolderOnLocalServer() {
            FolderBrowserDialogEx fbd = new FolderBrowserDialogEx();
            // Rooting at the Desktop lets the user reach every drive.
            fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
            fbd.SelectedPath = sLastPath;
            fbd.ShowEditBox = true;
            fbd.ShowFullPathInEditBox = true;

            System.Windows.Forms.DialogResult dr = fbd.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK) {
                string sPath = fbd.SelectedPath;
                // The folder is remembered even when it turns out to be a duplicate and is not
                // added.
                sLastPath = sPath;
                // Case-insensitive path comparison, the same rule used for files.
                if (Task.FilesAndFolders.Folders.Where(f => f.Path.ToLower() == sPath.ToLower()).Count() == 0) {
                    Task.FilesAndFolders.Folders.Add(new FolderItem() {
                        Name = FileService.GetFileName(sPath, false),
                        Path = sPath
                    });
                }
            }
            // Runs on cancel as well. Rebuilding with no change is harmless.
            RefreshList();
        }

        #endregion        
    }
}
