/*
 * Reply of GetServerProperties: the server service's version and suffix.
 */
namespace Torroto.Core.ManagementServices.Server
{
    public class ServerProperties
    {
        public string Version { get; set; }

        public string VersionSuffix { get; set; }
    }
}
