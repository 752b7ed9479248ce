namespace Torroto.Cloud.Common.Constants
{
    /// <summary>
    /// The Torroto Cloud configuration setting names.
    /// </summary>
    public class ConfigConstants
    {
        /// <summary>
        /// App settings key; renaming the string breaks lookups in existing configs.
        /// </summary>
        public static string EnableCallDurationLogging = "EnableCallDurationLogging";
    }
}
