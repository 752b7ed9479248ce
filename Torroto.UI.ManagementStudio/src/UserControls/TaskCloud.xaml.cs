/*
 * A WPF user control for a task's cloud settings. The two-argument constructor stores the
 * containing window and a client management service; the parameterless one only builds the XAML,
 * leaving both unset.
 */
using System.Windows;
using System.Windows.Controls;
using Torroto.Core;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for TaskCloud.xaml
    /// </summary>
    public partial class TaskCloud : TorrotoClientUserControl
    {
        private IClientManagementService clientService;

        #region Constructors
        public TaskCloud()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ContainingWindow is inherited from TorrotoClientUserControl; clientService stays null
        /// when the parameterless constructor is used.
        /// </summary>
        public TaskCloud(Window containingWindow, IClientManagementService clientService)
        {
            InitializeComponent();
            this.ContainingWindow = containingWindow;
            this.clientService = clientService;
        }
        #endregion

        #region Control Events
        private void btnTestServer_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
