/*
 * Holds browsing state as plain public fields: an error flag, a current path that starts at the
 * C:\ root, and lists of volumes, folders and files, with no behaviour of its own.
 */
using System.Timers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Torroto.Core.Backup;
using Torroto.Core.Services;
using Img = System.Drawing.Image;
using System.Windows.Threading;
using Torroto.Core.Exceptions;
using Torroto.UI.ManagementStudio.Dialogs;


namespace Torroto.UI.ManagementStudio
{
    public class FileSelectorView
    {
        public bool Error;
        public string CurrentPath = @"C:\";
        public List<string> Volumes = new List<string>();
        public List<FolderItem> Folders = new List<FolderItem>();
        public List<FileItem> Files = new List<FileItem>();
    }
}
