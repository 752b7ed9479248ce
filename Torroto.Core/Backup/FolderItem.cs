using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// A folder chosen for backup or listed by a browse.
    /// </summary>
    [Serializable]
    public class FolderItem
    {
        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The folder has no sub-folders or files.
        /// </summary>
        public bool IsEmpty { get; set; }

        /// <summary>
        /// The service account may not read the folder.
        /// </summary>
        public bool UnAuthorized { get; set; }

        public override string ToString()
        {
            return Path;
        }
    }
}
