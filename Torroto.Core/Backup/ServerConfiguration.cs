/*
 * Holds a server service's settings: its backup arrays and sections for network, notification,
 * MyTorroto and cloud. The constructor gives every section an instance, and XmlSerializer calls it
 * before reading, so missing elements keep these defaults. The management studio reads the
 * configuration with GetServerConfiguration and writes it back with SaveServerConfiguration.
 */
using System;
using System.Collections.Generic;
using Torroto.Cloud.Common.Services;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// The whole configuration of a server service.
    /// </summary>
    [Serializable]
    public class ServerConfiguration
    {
        /// <summary>
        /// Raised on every successful save.
        /// </summary>
        public int RevisionNumber { get; set; }

        public List<BackupArrayConfiguration> Arrays { get; set; }

        public NetworkConfiguration NetworkConfig { get; set; }

        public NotificationConfiguration NotificationConfig { get; set; }

        public MyTorrotoConfiguration MyTorrotoConfig { get; set; }

        public CloudConfiguration CloudConfig { get; set; }

        public ServerConfiguration()
        {
            Arrays = new List<BackupArrayConfiguration>();
            NetworkConfig = new NetworkConfiguration();
            NotificationConfig = new NotificationConfiguration();
            MyTorrotoConfig = new MyTorrotoConfiguration();
            CloudConfig = new CloudConfiguration();
        }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public ServerConfiguration Copy()
        {
            // Serializes to XML and reads the text back, so the copy shares no object with this
            // one. Members XmlSerializer doesn't write are lost in the copy.
            return XmlService.ObjectFromXml<ServerConfiguration>(XmlService.ObjectToXml(this));
        }
    }
}
