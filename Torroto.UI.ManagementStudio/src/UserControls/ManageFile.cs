/*
 * Manages a single file of the selected backup array from inside a dialog. It shows the file's
 * status and lets the user unlink its server, delete old versions or the file's data, build a
 * chosen version, abort that build and pause live updates. Actions go through the injected
 * serverService or ContainingServerWindow.ServerService. Handlers that get back a new
 * ArrayFileItem store it in both fileItem and FileItem, then call Update to run the caller's
 * callback. Status work is split in two: UpdateStatusData fetches a FileStatusPackage into a
 * field, and UpdateStatus publishes it to the bound FileStatus property on the dispatcher thread.
 */
using System;
using System.Windows;
using Torroto.Core;
using Torroto.Core.Backup;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio.UserControls
{
    #region Using Directives

    using System.Windows.Controls;
    using System.Diagnostics;
    using System.IO;

    #endregion

    /// <summary>
    /// Interaction logic for ManageFile.xaml
    /// </summary>
    public partial class ManageFile : TorrotoServerUserControl
    {
        #region Fields

        /// <summary>
        /// Plain copy of FileItem, kept in step by every handler that gets an item back.
        /// UpdateStatusData reads this field rather than the dependency property, so it never calls
        /// GetValue outside the dispatcher.
        /// </summary>
        private ArrayFileItem fileItem;
        /// <summary>
        /// Taken from ContainingServerWindow.SelectedArray once, in the constructor; its ID is the
        /// array key for every server call this control makes.
        /// </summary>
        private BackupArrayConfiguration arrayConfig;
        private IServerManagementService serverService;
        private Action updateCallback;
        private Window dialogWindow;
        /// <summary>
        /// Hand-off slot between UpdateStatusData, which writes it, and UpdateStatus, which copies
        /// it into FileStatus inside a dispatcher call.
        /// </summary>
        private FileStatusPackage fileStatus;

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty RewindInProgressProperty =
           DependencyProperty.Register("RewindInProgress", typeof(bool), typeof(ManageFile), new UIPropertyMetadata(false));

        public bool RewindInProgress
        {
            get { return (bool)GetValue(RewindInProgressProperty); }
            set { SetValue(RewindInProgressProperty, value); }
        }

        /// <summary>
        /// Bound by the XAML; the constructor seeds it with an empty package and each status pass
        /// that finds a selected versions or live tab replaces it.
        /// </summary>
        public static readonly DependencyProperty FileStatusProperty =
            DependencyProperty.Register("FileStatus", typeof(FileStatusPackage), typeof(ManageFile), new UIPropertyMetadata(null));

        public FileStatusPackage FileStatus
        {
            get { return (FileStatusPackage)GetValue(FileStatusProperty); }
            set { SetValue(FileStatusProperty, value); }
        }

        public static readonly DependencyProperty FileItemProperty =
            DependencyProperty.Register("FileItem", typeof(ArrayFileItem), typeof(ManageFile), new UIPropertyMetadata(null));

        public ArrayFileItem FileItem
        {
            get { return (ArrayFileItem)GetValue(FileItemProperty); }
            set { SetValue(FileItemProperty, value); }
        }

        public static readonly DependencyProperty VersionTabVisibleProperty =
           DependencyProperty.Register("VersionTabVisible", typeof(bool), typeof(ManageFile), new UIPropertyMetadata(false));

        public bool VersionTabVisible
        {
            get { return (bool)GetValue(VersionTabVisibleProperty); }
            set { SetValue(VersionTabVisibleProperty, value); }
        }

        public static readonly DependencyProperty FileDetailsTabVisibleProperty =
          DependencyProperty.Register("FileDetailsTabVisible", typeof(bool), typeof(ManageFile), new UIPropertyMetadata(false));

        public bool FileDetailsTabVisible
        {
            get { return (bool)GetValue(FileDetailsTabVisibleProperty); }
            set { SetValue(FileDetailsTabVisibleProperty, value); }
        }

        public static readonly DependencyProperty LiveBackupTabVisibleProperty =
          DependencyProperty.Register("LiveBackupTabVisible", typeof(bool), typeof(ManageFile), new UIPropertyMetadata(false));

        public bool LiveBackupTabVisible
        {
            get { return (bool)GetValue(LiveBackupTabVisibleProperty); }
            set { SetValue(LiveBackupTabVisibleProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// DataContext is set to the control itself before InitializeComponent, so the XAML
        /// bindings resolve against the dependency properties defined here.
        /// </summary>
        public ManageFile(ArrayFileItem fileItem, Window containingWindow, Window dialogWindow, IServerManagementService serverService, Action updateCallback)
        {
            this.ContainingWindow = containingWindow;
            this.dialogWindow = dialogWindow;
            this.FileItem = fileItem;
            this.fileItem = fileItem;
            this.serverService = serverService;
            this.updateCallback = updateCallback;
            // An empty package keeps bindings and btnPauseLive_Click from seeing null before the
            // first status result arrives.
            this.FileStatus = new FileStatusPackage();

            arrayConfig = ContainingServerWindow.SelectedArray;

            this.DataContext = this;
            InitializeComponent();
            // Status refresh starts only after the fields and components above exist, because
            // UpdateStatus touches tabVersions, tabLive and pnlProgress.
            this.EnableStatus(500);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the clcik event for the clear server name button.
        /// </summary>
        /// <param name="sender">The object invoking the event handler.</param>
        /// <param name="e">The event arguments.</param>
        private void btnClearFileServer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The server name is passed as the format argument for the {0} placeholder in the
                // prompt.
                if (UiHelper.Confirm("Are you sure you wish to remove the link between this file and server '{0}'?", FileItem.Server))
                {
                    // The server returns the updated item, which replaces both the field and the
                    // bound property so the view shows the cleared link.
                    fileItem = serverService.ResetFileServer(arrayConfig.ID, FileItem.ID);
                    this.FileItem = fileItem;
                    Update();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error clearing server name");
            }

        }

        private void btnDeleteOldestVersion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (UiHelper.Confirm("Are you sure you wish to remove the oldest version of this file?", FileItem.Server))
                {
                    // Passing false removes only the oldest previous version;
                    // btnDeleteAllVersions_Click passes true to remove them all.
                    fileItem = serverService.DeletePreviousVersion(arrayConfig.ID, FileItem.ID, false);
                    this.FileItem = fileItem;
                    Update();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error clearing server name");
            }
        }

        private void btnDeleteAllVersions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (UiHelper.Confirm("Are you sure you wish to remove all previous versions of this file?", FileItem.Server))
                {
                    fileItem = serverService.DeletePreviousVersion(arrayConfig.ID, FileItem.ID, true);
                    this.FileItem = fileItem;
                    Update();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error deleting versions");
            }
        }

        private void btnDeleteMetaData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (UiHelper.Confirm("Are you sure you wish to remove previous versions and meta-data for this file?  The file itself will not be deleted.", FileItem.Server))
                {
                    // With true, the call removes versions and meta-data but, per the prompt,
                    // leaves the file itself; btnDeleteAll_Click passes false to delete
                    // everything.
                    serverService.DeleteFile(arrayConfig.ID, FileItem.ID, true);
                    // No new item comes back here, so the existing item is flagged by hand and
                    // RefreshContext is called to push the change to the bindings.
                    FileItem.DeletedFromArray = true;
                    RefreshContext();
                    Update();
                    UiHelper.ShowMessage(ContainingWindow, "File meta data has been deleted.");
                    // The dialog closes once the file is gone from the array, since its other
                    // actions would target a deleted item.
                    dialogWindow.Close();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error deleting file data");
            }
        }

        private void btnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (UiHelper.Confirm("Are you sure you wish to completely remove this file from the array?  All data including the file itself will be deleted.", FileItem.Server))
                {
                    serverService.DeleteFile(arrayConfig.ID, FileItem.ID, false);
                    FileItem.DeletedFromArray = true;
                    RefreshContext();
                    Update();
                    UiHelper.ShowMessage(ContainingWindow, "File has been deleted.");
                    dialogWindow.Close();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error deleting file");
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The cast needs this control to be the direct content of a Window; any other parent
            // makes it throw.
            System.Windows.Window window = (System.Windows.Window)this.Parent;
            window.Close();
        }

        private void btnBuildVersion_Click(object sender, RoutedEventArgs e)
        {
            // RewindFile casts SelectedValue to VersionItem, so a missing selection is caught here
            // with a message instead.
            if (this.cmbVersion.SelectedValue == null)
            {
                UiHelper.ShowError(ContainingWindow, "Please select a version.");
                return;
            }
            else
            {
                RewindFile();
            }
        }

        private void btnAbortRewind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Abort is keyed by file ID alone; no array ID is sent.
                ContainingServerWindow.ServerService.AbortRewind(this.FileItem.ID);
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error aborting rewind");
            }
        }

        private void btnOpenFileLocation_Click(object sender, RoutedEventArgs e)
        {
            string sFolderPath = System.IO.Path.GetDirectoryName(FileItem.Path);

            if (FileService.FolderExists(sFolderPath))
            {
                Process.Start("explorer.exe", sFolderPath);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Exceptions from the callback are swallowed, so a failed refresh of the caller never
        /// turns a finished server action into an error dialog.
        /// </summary>
        private void Update()
        {
            if (updateCallback != null)
            {
                try
                {
                    updateCallback();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Rewinds the backup file.
        /// </summary>
        private void RewindFile()
        {
            // The request carries the file, array and version IDs plus the file's path; failures
            // go to ExceptionHandler rather than a message box.
            RewindInput input = new RewindInput();
            VersionItem version = null;

            try
            {
                // Setup rewind class
                version = (VersionItem)cmbVersion.SelectedValue;
                input.FileID = FileItem.ID;
                input.ArrayID = arrayConfig.ID;
                input.VersionID = version.VersionID;
                input.FilePath = FileItem.Path;

                ContainingServerWindow.ServerService.BuildVersion(input);
            }
            
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, false, "ManageFile.RewindFile");
            }
        }

        protected override void UpdateStatusData()
        {
            if (fileItem != null)
            {
                // Only fetches and stores the result; all UI work is left to UpdateStatus.
                fileStatus = ContainingServerWindow.ServerService.GetFileStatusPackage(arrayConfig.ID, fileItem.ID);
            }
        }

        protected override void UpdateStatus()
        {
            // Invoke runs the update synchronously on the control's dispatcher thread, as required
            // for the tabs, panel and dependency properties it touches.
            this.Dispatcher.Invoke(new Action(
                () =>
                {
                    try
                    {
                        // The bound status is refreshed only while the versions or live tab is
                        // selected; otherwise FileStatus keeps its last value.
                        if (tabVersions.IsSelected || tabLive.IsSelected)
                        {

                            if (fileStatus != null)
                            {
                                this.FileStatus = fileStatus;
                                // The progress panel is shown only while a rewind is running with
                                // progress above zero; when no rewind is running, its visibility
                                // is left as it was.
                                if (FileStatus.RewindInProgress)
                                {
                                    if (FileStatus.RewindStatus.Progress > 0)
                                    {
                                        pnlProgress.Visibility = System.Windows.Visibility.Visible;
                                    }
                                    else
                                    {
                                        pnlProgress.Visibility = System.Windows.Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            ));
        }

        #endregion

        /// <summary>
        /// Works as a toggle. If the file is not paused by the user, it asks for a duration and
        /// suspends updates for that many minutes; otherwise it sends -1 to end the pause.
        /// </summary>
        private void btnPauseLive_Click(object sender, RoutedEventArgs e)
        {
            if (!FileStatus.IsUserPaused)
            {
                TimeSpan time = UiHelper.GetTimeSpanFromUser("Specify the length of time to pause:", ContainingWindow);
                // TimeSpan.MinValue is the value this code treats as a cancelled prompt, so
                // nothing is sent in that case.
                if (time != TimeSpan.MinValue)
                {
                    // Convert.ToInt32 rounds half to even, so a 90-second pause (1.5 minutes) is
                    // sent as 2 and a 150-second pause (2.5 minutes) also as 2.
                    serverService.SuspendUpdates(arrayConfig.ID, FileItem.Path, Convert.ToInt32(time.TotalMinutes));
                }
            }
            else
            {
                serverService.SuspendUpdates(arrayConfig.ID, FileItem.Path, -1);
            }
        }
    }
}
