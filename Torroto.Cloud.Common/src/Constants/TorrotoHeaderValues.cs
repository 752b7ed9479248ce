using System.Security.Cryptography;

namespace Torroto.Cloud.Common.Constants
{
    /// <summary>
    /// HTTP header value constants.
    /// </summary>
    public static class TorrotoHeaderValues
    {
        /// <summary>
        /// Lowercase on purpose: bool.ToString() gives "True", which differs from these values.
        /// </summary>
        public static string True = "true";
        public static string False = "false";
    }
}
