namespace Torroto.Core.Backup
{
    /// <summary>
    /// Where a task backs up to. Network is a Torroto server array reached over the network,
    /// Cloud is Torroto Cloud, and S3 is a direct-to-cloud store.
    /// </summary>
    public enum BackupDestinationTypeEnum
    {
        Network,
        Cloud,
        Local,
        S3
    }
}
