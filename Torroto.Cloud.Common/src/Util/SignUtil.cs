using System;
using System.Security.Cryptography;
using System.Text;

namespace Torroto.Cloud.Common.Util
{
    public static class SignUtil
    {
        /// <summary>
        /// Base64 HMAC-SHA256 of the UTF-8 view, keyed with the access key secret.
        /// </summary>
        public static string GetSignatureString(string view, byte[] secret)
        {
            using (HMACSHA256 hmac = new HMACSHA256(secret))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(view)));
            }
        }
    }
}
