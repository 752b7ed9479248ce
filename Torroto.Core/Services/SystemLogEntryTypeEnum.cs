/*
 * Severity of a system log entry, and the type of GetSystemLog's optional filter.
 */
namespace Torroto.Core.Services
{
    public enum SystemLogEntryTypeEnum
    {
        Information,
        Warning,
        Error
    }
}
