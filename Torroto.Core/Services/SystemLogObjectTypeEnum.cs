/*
 * The kind of object a system log entry concerns: the system, a task or an array.
 */
namespace Torroto.Core.Services
{
    public enum SystemLogObjectTypeEnum
    {
        System,
        BackupTask,
        BackupArray
    }
}
