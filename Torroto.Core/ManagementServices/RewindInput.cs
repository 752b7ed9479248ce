/*
 * Request for BuildVersion: the array, the file and its path, and the version to build.
 */
namespace Torroto.Core.ManagementServices
{
    public class RewindInput
    {
        public string ArrayID { get; set; }

        public string FileID { get; set; }

        public string FilePath { get; set; }

        public string VersionID { get; set; }
    }
}
