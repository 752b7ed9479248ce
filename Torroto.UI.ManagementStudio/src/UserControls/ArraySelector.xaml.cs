using System.Windows;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Lists the configured arrays and opens the chosen one in the array editor.
    /// </summary>
    public partial class ArraySelector : TorrotoServerUserControl
    {
        public ArraySelector(Window containingWindow)
        {
            InitializeComponent();
            ContainingWindow = containingWindow;
            DataContext = ContainingServerWindow.ServerConfig;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            BackupArrayConfiguration array = lstArrays.SelectedItem as BackupArrayConfiguration;
            if (array != null)
                ContainingServerWindow.NavigateForEditArray(array.ID);
        }
    }
}
