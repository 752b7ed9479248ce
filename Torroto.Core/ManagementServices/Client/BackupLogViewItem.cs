/*
 * One entry in a task's backup history, named by its log file.
 */
namespace Torroto.Core.ManagementServices.Client
{
    public class BackupLogViewItem
    {
        public string LogFileName { get; set; }
    }
}
