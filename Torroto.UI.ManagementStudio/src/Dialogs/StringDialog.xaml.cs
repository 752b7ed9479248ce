using System.Windows;
using Torroto.UI.ManagementStudio.Validation;

namespace Torroto.UI.ManagementStudio.Dialogs
{
    /// <summary>
    /// Asks the user for one line of text; Value stays empty when the dialog is cancelled.
    /// </summary>
    public partial class StringDialog : Window
    {
        private readonly bool bIsObjectName;

        public string Value { get; private set; }

        /// <summary>
        /// With bIsObjectName the text must be a non-blank name usable as a file name.
        /// </summary>
        public StringDialog(string sMessage, Window parent, bool bIsObjectName)
        {
            InitializeComponent();
            Owner = parent;
            WindowStartupLocation = parent == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            this.bIsObjectName = bIsObjectName;
            Value = string.Empty;
            txtMessage.Text = sMessage;
            txtValue.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string sValue = txtValue.Text.Trim();
            if (bIsObjectName && (sValue.Length == 0 || !ValidationHelper.IsValidFileName(sValue)))
            {
                UiHelper.ShowError(this, "Please enter a name without any of these characters: \\ / : * ? \" < > |");
                return;
            }
            Value = sValue;
            Close();
        }
    }
}
