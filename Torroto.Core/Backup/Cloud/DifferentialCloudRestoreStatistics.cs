namespace Torroto.Core.Backup.Cloud
{
    /// <summary>
    /// Statistics of a running cloud restore.
    /// </summary>
    public class DifferentialCloudRestoreStatistics
    {
    }
}
