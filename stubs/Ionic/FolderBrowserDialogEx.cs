// Stand-in for Ionic.Utils.FolderBrowserDialogEx (the DotNetZip folder picker; no registry serves
// it): only the members this project calls, handing on to WinForms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Ionic.Utils
{
    public class FolderBrowserDialogEx
    {
        public Environment.SpecialFolder RootFolder { get; set; }
        public string SelectedPath { get; set; }

        // FolderBrowserDialog has no edit box of its own, so these two change nothing.
        public bool ShowEditBox { get; set; }
        public bool ShowFullPathInEditBox { get; set; }

        public DialogResult ShowDialog()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.RootFolder = RootFolder;
                dialog.SelectedPath = SelectedPath;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                    SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
