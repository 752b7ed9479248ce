using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Torroto.Core.Backup;
using Torroto.Core.Services.HyperV;
using Torroto.UI.ManagementStudio.Dialogs.HyperVSelector;


namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for TaskHyperV.xaml
    /// </summary>
    public partial class TaskHyperV : TorrotoClientUserControl
    {
        /// <summary>
        /// The job currently being edited.
        /// </summary>
        internal BackupTaskConfiguration Task { get { return this.ContainingClientWindow.SelectedTask; } }

        /// <summary>
        /// Initializes a new instance of the TaskHyperV class.
        /// </summary>
        public TaskHyperV(Window containingWindow)
        {
            // Set before InitializeComponent and RefreshList, because Task is read through the
            // containing client window.
            this.ContainingWindow = containingWindow;
            this.InitializeComponent();
            this.RefreshList();
            // lstVirtualMachines is filled by hand, so it is rebuilt when the data context
            // changes.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(TaskHyperV_DataContextChanged);
        }

        #region Methods

        /// <summary>
        /// Refreshes the VMs list.
        /// </summary>
        private void RefreshList()
        {
            this.lstVirtualMachines.Items.Clear();
            Task.HyperVMachines.ForEach(vm => this.lstVirtualMachines.Items.Add(vm));
        }

        private void TaskHyperV_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.RefreshList();
        }

        /// <summary>
        /// Handles the Click event of the btnAddVirtualMachine control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAddVirtualMachine_Click(object sender, RoutedEventArgs e)
        {
            // Show the dialog.
            HyperVSelector dialog = new HyperVSelector(this.ContainingClientWindow, this.ContainingClientWindow.ClientService);
            dialog.ShowDialog();

            // Get the selected VM.
            foreach (VirtualMachineInfo vmInfo in dialog.SelectedVMS)
            {
                // Machines are de-duplicated by VM ID, not by name, so two machines that share a
                // name are both kept.
                if (Task.HyperVMachines.Where(vm => vm.VirtualMachineID == vmInfo.VmID).Count() == 0)
                {
                    Task.HyperVMachines.Add(new HyperVBackupItem() { VirtualMachineID = vmInfo.VmID, VirtualMachineName = vmInfo.Name });
                }
            }

            // Ensure the list does not contain null values.
            Task.HyperVMachines.RemoveAll(vm => vm == null);

            // Sort the list.
            Task.HyperVMachines = Task.HyperVMachines.OrderBy(vm => vm.VirtualMachineName).ToList();

            // Refresh.
            this.RefreshList();
        }

        /// <summary>
        /// Handles the Click event of the btnDeleteVirtualMachine control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnDeleteVirtualMachine_Click(object sender, RoutedEventArgs e)
        {
            foreach (object selectedItem in this.lstVirtualMachines.SelectedItems)
            {
                if (selectedItem != null)
                {
                    // List items are the HyperVBackupItem objects added by RefreshList. Every
                    // entry with the same VM ID is removed.
                    Task.HyperVMachines.RemoveAll(vm => vm.VirtualMachineID == (selectedItem as HyperVBackupItem).VirtualMachineID);
                }
            }
            // Rebuilds the list because removal from the task is not reflected in the unbound
            // ListView.
            this.RefreshList();
        }

        #endregion
    }
}
