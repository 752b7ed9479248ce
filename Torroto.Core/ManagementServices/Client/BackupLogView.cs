using System.Collections.Generic;

namespace Torroto.Core.ManagementServices.Client
{
    /// <summary>
    /// A task's backup history, one item per run log; the history list binds to it directly.
    /// </summary>
    public class BackupLogView : List<BackupLogViewItem>
    {
    }
}
