namespace Torroto.Cloud.Common.Constants
{
    /// <summary>
    /// The Torroto Cloud HTTP related constants.
    /// </summary>
    public class HttpConstants
    {
        /// <summary>
        /// URI scheme name in lowercase, without the colon or slashes.
        /// </summary>
        public const string Protocol = "https";
    }
}
