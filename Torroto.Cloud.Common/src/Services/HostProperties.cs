namespace Torroto.Cloud.Common.Services
{
    /// <summary>
    /// The Torroto Cloud console host. Url has no trailing slash, so paths are appended to it.
    /// </summary>
    public class HostProperties
    {
        public string Url { get; set; }
    }
}
