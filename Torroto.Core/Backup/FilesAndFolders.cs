using System;
using System.Collections.Generic;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// The files and folders a task backs up.
    /// </summary>
    [Serializable]
    public class FilesAndFolders
    {
        public List<FileItem> Files { get; set; }

        public List<FolderItem> Folders { get; set; }

        public FilesAndFolders()
        {
            Files = new List<FileItem>();
            Folders = new List<FolderItem>();
        }
    }
}
