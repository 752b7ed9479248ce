/*
 * Carries a resume flag, the session and array IDs to resume, and an array key hash.
 */
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    public class OpenBackupInput
    {
        public bool Resume { get; set; }

        public string ResumeSessionID { get; set; }

        public string ResumeArrayID { get; set; }

        public string ArrayKeyHash { get; set; }
    }
}
