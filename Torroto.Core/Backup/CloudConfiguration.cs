using System;
using System.Text;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// Torroto Cloud credentials: the account e-mail is the access key ID and the password is the
    /// access key secret.
    /// </summary>
    [Serializable]
    public class CloudConfiguration
    {
        public string AccessKeyID { get; set; }

        public string AccessKeySecret { get; set; }

        public bool UseManualConfiguration { get; set; }

        public bool IsValidCloudCredentials
        {
            get { return !string.IsNullOrWhiteSpace(AccessKeyID) && !string.IsNullOrWhiteSpace(AccessKeySecret); }
        }

        /// <summary>
        /// The secret as the UTF-8 key for request signatures.
        /// </summary>
        public byte[] GetAccessKeySecret()
        {
            return Encoding.UTF8.GetBytes(AccessKeySecret ?? string.Empty);
        }
    }
}
