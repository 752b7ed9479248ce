/*
 * A WPF user control that filters and pages the files stored in the selected backup array, and
 * opens a management dialog for a file. The filter, page size and page number live on an
 * ArrayFileView kept on the BackupArrayConfiguration that is the DataContext. Update sends those
 * values to the server service and writes the returned view back through the ArrayFileView setter,
 * which rebinds the control. Both file dialogs get Update as a callback, and other buttons start
 * server maintenance or clear the file-to-server links for the array.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

using Torroto.Core.Backup;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for ArrayFiles.xaml
    /// </summary>
    public partial class ArrayFiles : TorrotoServerUserControl
    {
        /// <summary>
        /// Reads the containing window's current selection on each access, rather than the
        /// DataContext set at construction.
        /// </summary>
        BackupArrayConfiguration ArrayConfig
        {
            get
            {
                return ContainingServerWindow.SelectedArray;
            }
        }

        Core.ManagementServices.IServerManagementService serverService;

        /// <summary>
        /// The getter creates and stores a view on the configuration the first time it is asked
        /// for. When DataContext is not a BackupArrayConfiguration, it hands back a new, unstored
        /// view on every call.
        /// </summary>
        ArrayFileView ArrayFileView
        {
            get
            {
                ArrayFileView arrayFileView = null; 
                if (DataContext != null && DataContext is BackupArrayConfiguration)
                {
                    arrayFileView = ((BackupArrayConfiguration)DataContext).ArrayFileView;
                    if (arrayFileView == null)
                    {
                        arrayFileView = new ArrayFileView();
                        ((BackupArrayConfiguration)DataContext).ArrayFileView = arrayFileView;
                    }

                    return arrayFileView;
                }
                
                // This view is attached to nothing, so changes made to it are not kept.
                return new ArrayFileView();
            }
            set
            {
                if( DataContext != null &&  DataContext is BackupArrayConfiguration)
                {
                    BackupArrayConfiguration bac = ((BackupArrayConfiguration)DataContext);
                    bac.ArrayFileView = value;
                    // Clearing and then restoring DataContext makes every binding in the control
                    // read bac again, so the new view appears. The setter does nothing when
                    // DataContext is not a BackupArrayConfiguration.
                    DataContext = null;
                    DataContext = bac;
                }
            }
        }


        public ArrayFiles(Window containingWindow)
        {
            ContainingWindow = containingWindow;
            serverService = ContainingServerWindow.ServerService;

            DataContext = ContainingServerWindow.SelectedArray;
            InitializeComponent();
            // Replaces any view already stored on the configuration, so the control starts with a
            // default filter and default paging.
            ArrayFileView = new ArrayFileView();
        }

        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Update();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, false, "ArrayFiles.btnFilter_Click");
            }
        }

        private void btnManageFile_Click(object sender, RoutedEventArgs e)
        {

            ArrayFileItem arrayFile = null;
            // The row's button carries its ArrayFileItem as CommandParameter.
            arrayFile = (ArrayFileItem)((Button)sender).CommandParameter;

            // Update is passed to the dialog as its callback for refreshing this list.
            ManageFileDialog mfd = new ManageFileDialog(arrayFile, ContainingServerWindow, serverService, Update);
            mfd.ShowDialog();
        }

        internal void Update()
        {
            // Reads the current filter and paging from the existing view, then replaces the whole
            // view with the server's result. Because the setter is used, the bindings refresh.
            ArrayFileView = serverService.GetArrayFiles(ArrayConfig.ID, ArrayFileView.Filter, ArrayFileView.PageSize, ArrayFileView.PageNumber);
        }

        private void btnBrowseFile_Click(object sender, RoutedEventArgs e)
        {
            // Opens a file picker on the server in Files mode, starting at C:\.
            FileFolderDialog ffd = new FileFolderDialog(ContainingWindow, serverService, FileSelectorMode.Files, ContainingServerWindow.ServerName, true, true, "C:\\", null);
            ffd.ShowDialog();
            string filePath = ffd.SelectedFile != null ? ffd.SelectedFile.Path : null;

            if (!String.IsNullOrWhiteSpace(filePath))
            {
                // Uses the chosen path as the filter with a page size of 1 and page 0, so only the
                // first matching item comes back.
                ArrayFileView afView = serverService.GetArrayFiles(ArrayConfig.ID, filePath, 1, 0);
                if (afView.Files.Count > 0)
                {
                    ManageFileDialog mfd = new ManageFileDialog(afView.Files[0], ContainingServerWindow, serverService, Update);
                    mfd.ShowDialog();
                }
                else
                {
                    // No item matched the path, so the array holds no record for that file.
                    UiHelper.ShowMessage(ContainingWindow, "There is no meta-data stored for this file", MessageBoxImage.Exclamation);
                }
            }
        }

        protected void lvFiles_DoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void btnRunMaintenance_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This only sends the request. The message shown below says the maintenance may
                // start some time later.
                serverService.TriggerServerMaintenance();
                UiHelper.ShowMessage(ContainingWindow,
                    "A message has been sent to the Torroto Server to run the maintenance cycle.  \n\n It may take a few minutes before maintenance begins, and longer if incoming backup or synchronization tasks are running.",
                    MessageBoxImage.None);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, false, "ArrayFiles.btnRunMaintenance_Click");
            }
        }

        private void btnClearFileOwners_Click(object sender, RoutedEventArgs e)
        {
            if (UiHelper.Confirm("Are you sure you wish to remove the association between a file and it's originating server for the all files in the array?"))
            {
                // Runs only after confirmation and applies to the whole selected array.
                serverService.ResetFileServers(ArrayConfig.ID);
            }
        }
    }
}
