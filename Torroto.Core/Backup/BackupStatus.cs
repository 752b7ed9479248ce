namespace Torroto.Core.Backup
{
    /// <summary>
    /// Progress detail of a running backup, carried in TaskStatus.BackupStatus.
    /// </summary>
    public class BackupStatus
    {
    }
}
