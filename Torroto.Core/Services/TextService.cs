using System;
using System.Security.Cryptography;
using System.Text;
using Torroto.Cloud.Common.Encryption;

namespace Torroto.Core.Services
{
    /// <summary>
    /// The Cloud.Common text helpers, plus string comparison and password encoding.
    /// </summary>
    public class TextService : Torroto.Cloud.Common.Services.TextService
    {
        private static string sServiceKey = string.Empty;

        /// <summary>
        /// Keeps the connected service's key for the process; passwords coded with bLocal false
        /// use it.
        /// </summary>
        public static void SetKey(string sKey)
        {
            sServiceKey = sKey ?? string.Empty;
        }

        /// <summary>
        /// Reversible encoding of a password for storage, as Base64. bLocal true protects it for
        /// the current Windows user (for settings kept on this machine); false encrypts it with
        /// the service key set by SetKey.
        /// </summary>
        public static string CodePassword(string sPassword, bool bLocal)
        {
            byte[] data = GetBytes(sPassword);
            data = bLocal ? ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser) : GetServiceEncryptor().Encrypt(data, 0, data.Length);
            return Convert.ToBase64String(data);
        }

        public static string DecodePassword(string sCoded, bool bLocal)
        {
            byte[] data = Convert.FromBase64String(sCoded);
            data = bLocal ? ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser) : GetServiceEncryptor().Decrypt(data, 0, data.Length);
            return Encoding.UTF8.GetString(data);
        }

        private static IEncryptor GetServiceEncryptor()
        {
            if (string.IsNullOrEmpty(sServiceKey))
            {
                throw new InvalidOperationException("No service key has been set.");
            }
            return EncryptorFactory.GetEncryptor(0, sServiceKey);
        }

        /// <summary>
        /// Case-insensitive; two nulls are equal.
        /// </summary>
        public static bool StringsEqual(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Case-insensitive; false for a null text.
        /// </summary>
        public static bool Contains(string sText, string sPart)
        {
            return sText != null && sText.IndexOf(sPart, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
