using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services.HyperV;

namespace Torroto.UI.ManagementStudio.Dialogs.HyperVSelector
{
    /// <summary>
    /// Lists the virtual machines the client service reports and leaves the chosen ones in
    /// SelectedVMS, which stays empty when the dialog is cancelled.
    /// </summary>
    public partial class HyperVSelector : Window
    {
        public IEnumerable<VirtualMachineInfo> SelectedVMS = new List<VirtualMachineInfo>();

        public HyperVSelector(ClientWindow owner, IClientManagementService clientService)
        {
            InitializeComponent();
            Owner = owner;
            HyperVConfiguration config = clientService.GetHyperVConfiguration();
            if (config != null)
                lstVirtualMachines.ItemsSource = config.VirtualMachines;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            SelectedVMS = lstVirtualMachines.SelectedItems.Cast<VirtualMachineInfo>().ToList();
            DialogResult = true;
        }
    }
}
