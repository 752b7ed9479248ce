using System.Windows;

namespace Torroto.UI.ManagementStudio.Dialogs
{
    /// <summary>
    /// A yes/no question; Result is true only when the user answered Yes.
    /// </summary>
    public partial class ConfirmDialog : Window
    {
        public bool Result { get; private set; }

        public ConfirmDialog(string sMessage)
        {
            InitializeComponent();
            txtMessage.Text = sMessage;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }
    }
}
