using System.Configuration;

namespace Torroto.Cloud.Common.Services
{
    public static class HostService
    {
        /// <summary>
        /// App settings key of the cloud console base URL, for example https://cloud.example.com.
        /// </summary>
        public const string CloudConsoleHostSetting = "cloud_console_host";

        public static HostProperties GetHost()
        {
            string sUrl = ConfigurationManager.AppSettings[CloudConsoleHostSetting] ?? string.Empty;
            return new HostProperties { Url = sUrl.Trim().TrimEnd('/') };
        }
    }
}
