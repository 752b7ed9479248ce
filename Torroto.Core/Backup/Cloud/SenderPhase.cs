namespace Torroto.Core.Backup.Cloud
{
    /// <summary>
    /// The phase of an upload to the cloud.
    /// </summary>
    public enum SenderPhase
    {
        Initializing,
        Connecting,
        EvaluatingChanges,
        Uploading,
        Finalizing,
        Finished
    }
}
