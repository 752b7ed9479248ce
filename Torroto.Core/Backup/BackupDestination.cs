using System;
using System.Collections.Generic;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// Where a task backs up to: a server array over the network (ArrayName, NetworkConfig or the
    /// client's global network settings) or a Torroto Cloud array (CloudDestination).
    /// </summary>
    [Serializable]
    public class BackupDestination
    {
        public BackupDestinationTypeEnum DestinationType { get; set; }

        public string ArrayName { get; set; }

        public bool UseGlobalNetworkSettings { get; set; }

        public NetworkConfiguration NetworkConfig { get; set; }

        public CloudDestination CloudDestination { get; set; }

        public BackupDestination()
        {
            NetworkConfig = new NetworkConfiguration();
            CloudDestination = new CloudDestination();
        }

        /// <summary>
        /// The destinations a user can pick; the first is the network one.
        /// </summary>
        public static Dictionary<BackupDestinationTypeEnum, string> GetBackupDestinationOptions()
        {
            return new Dictionary<BackupDestinationTypeEnum, string>
            {
                { BackupDestinationTypeEnum.Network, "Torroto Server" },
                { BackupDestinationTypeEnum.Cloud, "Torroto Cloud" }
            };
        }
    }
}
