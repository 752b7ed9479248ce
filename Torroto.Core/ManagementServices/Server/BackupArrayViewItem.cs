/*
 * One row of the server's array list from GetAllArrayViewItems: ID, name, task state, and New and
 * Deleted flags.
 */
using Torroto.Core.Task;

namespace Torroto.Core.ManagementServices.Server
{
    public class BackupArrayViewItem
    {
        public string ArrayID { get; set; }

        public string ArrayName { get; set; }

        public TaskStateEnum State { get; set; }

        public bool New { get; set; }

        public bool Deleted { get; set; }
    }
}
