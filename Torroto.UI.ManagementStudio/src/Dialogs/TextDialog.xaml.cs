/*
 * Code-behind for a WPF window: its close button closes it, and its link tries to open a fixed web
 * address in a new process.
 */
using Torroto.UI.ManagementStudio.UserControls;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;


namespace Torroto.UI.ManagementStudio.Dialogs
{
    /// <summary>
    /// Interaction logic for TextDialog.xaml
    /// </summary>
    public partial class TextDialog : Window
    {
        public TextDialog()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void lnkMoreInfo_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions from starting the process are swallowed, so a failed launch shows no
            // error and leaves the dialog open.
            try
            {
                Process.Start("http://cloud.vendor.example");
            }
            catch { }
        }
    }
}
