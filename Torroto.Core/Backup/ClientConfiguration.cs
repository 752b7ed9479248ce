/*
 * Holds a client service's settings: the list of backup tasks and one section each for network,
 * management, notification, MyTorroto and cloud. The management studio gets it with
 * GetClientConfiguration, edits it and sends it back with SaveClientConfiguration. Copy gives an
 * editable clone that shares no objects with the original.
 */
using System;
using System.Collections.Generic;
using Torroto.Cloud.Common.Services;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// The whole configuration of a client service.
    /// </summary>
    [Serializable]
    public class ClientConfiguration
    {
        /// <summary>
        /// Raised on every successful save.
        /// </summary>
        public int RevisionNumber { get; set; }

        public List<BackupTaskConfiguration> Tasks { get; set; }

        public NetworkConfiguration GlobalNetworkConfiguration { get; set; }

        public ManagementConfiguration ManagementConfig { get; set; }

        public NotificationConfiguration NotificationConfig { get; set; }

        public MyTorrotoConfiguration MyTorrotoConfig { get; set; }

        public CloudConfiguration CloudConfig { get; set; }

        /// <summary>
        /// Every section gets an instance, so new code never meets a null section. XmlSerializer
        /// calls this constructor before it reads, so an element missing from the text keeps its
        /// default here.
        /// </summary>
        public ClientConfiguration()
        {
            Tasks = new List<BackupTaskConfiguration>();
            GlobalNetworkConfiguration = new NetworkConfiguration();
            ManagementConfig = new ManagementConfiguration();
            NotificationConfig = new NotificationConfiguration();
            MyTorrotoConfig = new MyTorrotoConfiguration();
            CloudConfig = new CloudConfiguration();
        }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public ClientConfiguration Copy()
        {
            // The copy comes from a round trip to text. It contains only what XmlSerializer
            // writes, and it fails if any member can't be serialized.
            return XmlService.ObjectFromXml<ClientConfiguration>(XmlService.ObjectToXml(this));
        }
    }
}
