using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// Settings for the management service connection; shown on the network settings page.
    /// </summary>
    [Serializable]
    public class ManagementConfiguration
    {
    }
}
