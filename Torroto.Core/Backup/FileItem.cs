using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// A file chosen for backup or listed by a browse.
    /// </summary>
    [Serializable]
    public class FileItem
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public string Extension { get; set; }

        public override string ToString()
        {
            return Path;
        }
    }
}
