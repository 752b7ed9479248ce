/*
 * Facts about the client service, returned by GetClientProperties. It holds the installed version
 * and suffix, the latest version, and the licence key with its state flags. It also holds the Live
 * feature flags, whether a reboot is pending, and the remaining trial time as a span.
 */
using System;

namespace Torroto.Core.ManagementServices.Client
{
    public class ClientProperties
    {
        public string Version { get; set; }

        public string VersionSuffix { get; set; }

        public string LatestVersion { get; set; }

        public string LicenseKey { get; set; }

        public bool IsActivated { get; set; }

        public bool IsTrial { get; set; }

        public bool IsExpired { get; set; }

        public bool IsRecurring { get; set; }

        public bool IsFreeEdition { get; set; }

        public bool IsLiveEnabled { get; set; }

        public bool LiveInstalled { get; set; }

        public bool RebootRequired { get; set; }

        public TimeSpan TrialPeriodRemaining { get; set; }
    }
}
