/*
 * Reply of a browse call: the files, folders and volumes under Path, or Error with ErrorDetail.
 * The lists start empty, so an object built here never has null lists.
 */
using System.Collections.Generic;
using Torroto.Core.Backup;

namespace Torroto.Core.ManagementServices
{
    public class BrowseInformation
    {
        public List<FileItem> Files { get; set; } = new List<FileItem>();

        public List<FolderItem> Folders { get; set; } = new List<FolderItem>();

        public List<VolumeBrowseItem> Volumes { get; set; } = new List<VolumeBrowseItem>();

        public string Path { get; set; }

        public bool Error { get; set; }

        public string ErrorDetail { get; set; }
    }
}
