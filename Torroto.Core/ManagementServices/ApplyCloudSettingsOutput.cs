/*
 * Reply of ICloudFunctions.ApplyCloudSettings, carrying two result flags.
 */
namespace Torroto.Core.ManagementServices
{
    public class ApplyCloudSettingsOutput
    {
        public bool ActivationSuccess { get; set; }

        public bool HasCloudConsole { get; set; }
    }
}
