using System.Collections.Generic;

namespace Torroto.Core.Backup.Configuration
{
    /// <summary>
    /// A restore from a task's network array: the files and folders to restore and where to.
    /// </summary>
    public class RestoreTaskConfiguration
    {
        public string TaskID { get; set; }

        public string OutputFolder { get; set; }

        public List<string> RestoreFiles { get; set; }

        public List<string> RestoreFolders { get; set; }
    }
}
