namespace Torroto.Core.Backup
{
    /// <summary>
    /// When a backup sends a notification e-mail.
    /// </summary>
    public enum BackupNotificationEnum
    {
        None,
        OnError,
        Always
    }
}
