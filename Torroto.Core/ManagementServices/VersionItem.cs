/*
 * A single version, known only by its VersionID string.
 */
namespace Torroto.Core.ManagementServices
{
    public class VersionItem
    {
        public string VersionID { get; set; }
    }
}
