namespace Torroto.Core.Backup.Cloud
{
    /// <summary>
    /// Progress of an upload to the cloud, carried in TaskStatus.SenderStatus.
    /// </summary>
    public class SenderStatus
    {
        public SenderPhase Phase { get; set; }
    }
}
