using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// A folder location with the account used to reach it.
    /// </summary>
    [Serializable]
    public class FolderConfiguration
    {
        public string Path { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }
    }
}
