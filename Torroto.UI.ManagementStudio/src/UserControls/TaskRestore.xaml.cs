/*
 * Restore tab of one task. The chosen file paths and folder paths are kept in two lists and shown
 * together in one list box, folders first. The restore request sends copies of both lists with the
 * output folder. Progress comes in two steps: UpdateStatusData fetches GetRestoreStatus into a
 * field, and UpdateStatus copies a non-null result into the RestoreStatus dependency property.
 */
using System.Collections.Generic;
using System.Windows;
using Torroto.Core.Backup;
using Torroto.Core.Backup.Configuration;
using Torroto.Core.ManagementServices;
using Torroto.Core.Task;
using Torroto.UI.ManagementStudio.Proxies;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Restore tab for tasks that back up to a network array: files and folders are picked from the
    /// array through the restore browse service, and the client service runs the restore.
    /// </summary>
    public partial class TaskRestore : TorrotoClientUserControl
    {
        /// <summary>
        /// A dependency property, so bindings refresh when a new status object is assigned. The
        /// default is null.
        /// </summary>
        public static readonly DependencyProperty RestoreStatusProperty = DependencyProperty.Register(
            "RestoreStatus", typeof(TaskStatus), typeof(TaskRestore), new UIPropertyMetadata(null));

        public TaskStatus RestoreStatus
        {
            get { return (TaskStatus)GetValue(RestoreStatusProperty); }
            set { SetValue(RestoreStatusProperty, value); }
        }

        private BackupTaskConfiguration task;
        private IClientManagementService clientService;
        private RestoreBrowseServiceProxy restoreBrowser;
        /// <summary>
        /// Paths as the array picker returns them. An add skips a path the list already holds.
        /// </summary>
        private List<string> restoreFiles = new List<string>();
        private List<string> restoreFolders = new List<string>();
        /// <summary>
        /// Filled by UpdateStatusData and read by UpdateStatus. The dependency property is set only
        /// in UpdateStatus.
        /// </summary>
        private TaskStatus status;

        public TaskRestore(Window containingWindow, BackupTaskConfiguration task, IClientManagementService clientService)
        {
            InitializeComponent();
            ContainingWindow = containingWindow;
            this.task = task;
            this.clientService = clientService;
            // The control is its own DataContext, so the XAML can bind to RestoreStatus.
            DataContext = this;
            EnableStatus(1000);
        }

        /// <summary>
        /// Opens the picker over the files held in the task's destination array.
        /// </summary>
        private FileFolderDialog BrowseArray(FileSelectorMode mode)
        {
            // Built on first use and then reused. It keeps the task destination and
            // ClientWindow.ClientConfig that it was given at that moment.
            if (restoreBrowser == null)
                restoreBrowser = new RestoreBrowseServiceProxy(ClientWindow.ClientConfig, task.Destination, ContainingClientWindow);
            FileFolderDialog dlg = new FileFolderDialog(ContainingWindow, restoreBrowser, mode, task.Destination.ArrayName, false, false, @"C:\");
            // ShowDialog returns only after the picker closes, so callers read the selection right
            // afterwards.
            dlg.ShowDialog();
            return dlg;
        }

        private void RefreshList()
        {
            // Rebuilt from scratch each time, folders before files. A path held in both lists
            // shows twice.
            lstRestoreItems.Items.Clear();
            restoreFolders.ForEach(f => lstRestoreItems.Items.Add(f));
            restoreFiles.ForEach(f => lstRestoreItems.Items.Add(f));
        }

        private void btnAddFile_Click(object sender, RoutedEventArgs e)
        {
            FileFolderDialog dlg = BrowseArray(FileSelectorMode.Files);
            // A null selection or an existing path adds nothing, but the list is refreshed either
            // way.
            if (dlg.SelectedFile != null && !restoreFiles.Contains(dlg.SelectedFile.Path))
                restoreFiles.Add(dlg.SelectedFile.Path);
            RefreshList();
        }

        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            FileFolderDialog dlg = BrowseArray(FileSelectorMode.Folders);
            if (dlg.SelectedFolder != null && !restoreFolders.Contains(dlg.SelectedFolder.Path))
                restoreFolders.Add(dlg.SelectedFolder.Path);
            RefreshList();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // The value is null when nothing is selected. Remove(null) then finds nothing, and
            // both lists stay as they were.
            string sItem = lstRestoreItems.SelectedItem as string;
            // Removing from both lists drops the path whether it was added as a file or as a
            // folder.
            restoreFiles.Remove(sItem);
            restoreFolders.Remove(sItem);
            RefreshList();
        }

        private void btnSetRestorePath_Click(object sender, RoutedEventArgs e)
        {
            // This picker browses the client machine through clientService, not the array, to
            // choose where restored files go.
            FileFolderDialog dlg = new FileFolderDialog(ContainingWindow, clientService, FileSelectorMode.Folders, ContainingClientWindow.ServerName, false, false, @"C:\");
            dlg.ShowDialog();
            if (dlg.SelectedFolder != null)
                txtOutputFolder.Text = dlg.SelectedFolder.Path;
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless there is at least one path and an output folder that is not
            // blank.
            if (restoreFiles.Count == 0 && restoreFolders.Count == 0)
            {
                UiHelper.ShowError(ContainingWindow, "You must select files or folders to restore.");
                return;
            }
            if (string.IsNullOrWhiteSpace(txtOutputFolder.Text))
            {
                UiHelper.ShowError(ContainingWindow, "You must specify an output folder for restored files.");
                return;
            }

            // Copies of the lists, so later edits in the tab do not change the request that was
            // sent.
            RestoreTaskConfiguration restoreConfig = new RestoreTaskConfiguration()
            {
                TaskID = task.ID,
                OutputFolder = txtOutputFolder.Text,
                RestoreFiles = new List<string>(restoreFiles),
                RestoreFolders = new List<string>(restoreFolders)
            };
            // false means only that the start failed. A started restore shows up through the
            // status polling.
            if (!clientService.TriggerRestore(restoreConfig))
                UiHelper.ShowError(ContainingWindow, "The restore could not be started.");
        }

        private void btnAbortRestore_Click(object sender, RoutedEventArgs e)
        {
            // The abort is sent only after the user confirms.
            if (UiHelper.Confirm("Are you sure you wish to abort this restore?"))
                clientService.AbortRestore(task.ID);
        }

        protected override void UpdateStatusData()
        {
            // Fetches only. A null reply leaves the last shown status in place, because
            // UpdateStatus skips null.
            status = clientService.GetRestoreStatus(task.ID);
        }

        protected override void UpdateStatus()
        {
            if (status != null)
                RestoreStatus = status;
        }
    }
}
