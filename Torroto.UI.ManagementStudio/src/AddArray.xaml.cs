/*
 * Dialog that asks for an array name. Create copies the text box into ArrayName and Cancel clears
 * it, so after the dialog closes an empty ArrayName means Cancel was pressed or no name was typed.
 */
using System;
using Torroto.UI;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Interaction logic for AddArray.xaml
    /// </summary>
    public partial class AddArray : TorrotoDialogWindow
    {
        public string ArrayName = string.Empty;

        public AddArray(TorrotoAppWindow parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            ArrayName = txtArrayName.Text;
            CloseDialog();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ArrayName = string.Empty;
            CloseDialog();
        }
    }
}
