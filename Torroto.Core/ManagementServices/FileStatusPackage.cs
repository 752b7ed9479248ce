/*
 * Reply of GetFileStatusPackage: whether a rewind runs, its status, and the user pause flag.
 */
using Torroto.Core.Task;

namespace Torroto.Core.ManagementServices
{
    public class FileStatusPackage
    {
        public bool RewindInProgress { get; set; }

        public TaskStatus RewindStatus { get; set; }

        public bool IsUserPaused { get; set; }
    }
}
