using System;
using System.Windows;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Modal window that hosts ManageFile for one array file and passes itself as the window
    /// ManageFile closes after a delete.
    /// </summary>
    public partial class ManageFileDialog : Window
    {
        public ManageFileDialog(ArrayFileItem fileItem, ServerWindow serverWindow, IServerManagementService serverService, Action update)
        {
            InitializeComponent();
            Owner = serverWindow;
            Title = fileItem.Path;
            ManageFile manageFile = new ManageFile(fileItem, serverWindow, this, serverService, update);
            Content = manageFile;
            manageFile.SetActive();
            // ManageFile polls the file status; the polling stops with the dialog.
            Closed += delegate { manageFile.Dispose(); };
        }
    }
}
