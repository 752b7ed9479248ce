namespace Torroto.Core.Backup
{
    /// <summary>
    /// Standard is a scheduled backup only; Exclusive is live backup; ChangeTracking records
    /// changes between scheduled runs.
    /// </summary>
    public enum LiveBackupTypeEnum
    {
        Standard,
        Exclusive,
        ChangeTracking
    }
}
