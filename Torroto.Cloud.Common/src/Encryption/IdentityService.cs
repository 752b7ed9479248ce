using System.Security.Cryptography;
using System.Text;

namespace Torroto.Cloud.Common.Encryption
{
    public static class IdentityService
    {
        /// <summary>
        /// SHA-256 of the text's UTF-8 bytes as hex; bUpperCase picks the case of the hex digits.
        /// </summary>
        public static string GetHashString(string text, bool bUpperCase)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString(bUpperCase ? "X2" : "x2"));
                }
                return sb.ToString();
            }
        }
    }
}
