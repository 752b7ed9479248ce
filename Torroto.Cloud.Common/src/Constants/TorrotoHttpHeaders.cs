/*
 * Lists the HTTP header names exactly as they are sent. Each is a public static string rather than
 * a const, so the value is read at run time instead of being copied into callers when they
 * compile. Most names are lowercase, and some carry a torroto- prefix.
 */
namespace Torroto.Cloud.Common.Constants
{
    /// <summary>
    /// HTTP header name constants.
    /// </summary>
    public static class TorrotoHttpHeaders
    {
        /// <summary>
        /// Each value is the literal header name, so changing one changes the header that is
        /// written and looked up everywhere this class is used.
        /// </summary>
        public static string RequestID = "torroto-request-id";
        public static string AccessKeyID = "torroto-access-key-id";
        public static string ArrayID = "torroto-array-id";
        public static string ArrayName = "torroto-array-name";
        public static string ArrayKeyHash = "array-key-id";
        public static string ArchiveID = "archive-id";
        public static string RequestTimestamp = "torroto-request-timestamp";
        public static string Authorization = "torroto-authorization";
        public static string SignedHeaders = "torroto-signed-headers";

        /// <summary>
        /// This is a separate header from torroto-request-timestamp; both names are in use.
        /// </summary>
        public static string SRequestTimestamp = "request-timestamp";
        public static string SessionID = "sesssion-id";
        public static string SessionTimestamp = "sesssion-timestamp";
        public static string SessionResult = "session-result";
        public static string SubscriptionID = "subscription-id";
        public static string StorageType = "storage-type";
        public static string Payload = "torroto-payload";
        public static string SignForPayload = "sign-for-payload";
        public static string SignForConsoleLog = "sign-for-console-log";

        public static string CompressionAlgorithmID = "compression-alg-id";
        public static string EncryptionAlgorithmID = "encryption-alg-id";
        public static string StorageServiceName = "storage-service-name";
        
        public static string ErrorType = "error-type";
        public static string ErrorMessage = "error-message";
        public static string ErrorCode = "error-code";
        public static string ErrorLogID = "error-log-id";

        public static string ContentTreeHash = "content-tree-hash";
        public static string ContentLinearHash = "content-linear-hash";

        public static string CloudClientVersion = "torroto-cloud-client-version";

        public static string ClientName = "client-name";
        public static string ClientProcessID = "client-process-id";
        public static string ClientProcessName = "client-process-name";

        public static string ResumeSession = "resume-session";
        public static string ResumeSessionID = "resume-session-id";
        public static string ResumeArrayID = "resume-array-id";
        
        public static string Username = "username";
        public static string Password = "password";
        public static string Totp = "totp";

        public static string IsRetry = "is-retry";

        /// <summary>
        /// X-Forwarded-For is the standard proxy header that lists the client address and each
        /// proxy along the way. It is the one mixed-case entry here, which does not matter because
        /// HTTP header names are case-insensitive.
        /// </summary>
        public static string XForwardedFor = "X-Forwarded-For";
    }
}
