using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// Model for the client to request a new ad package.
    /// </summary>
    public class AdPackageRequest
    {
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey { get; set; }
        /// <summary>
        /// Gets or sets the downloaded package IDs.
        /// </summary>
        /// <value>The downloaded package IDs.</value>
        public List<string> DownloadedPackageIDs { get; set; }

        /// <summary>
        /// Gets or sets the version of the Torroto client.
        /// </summary>
        /// <value>The version of the Torroto client.</value>
        public string ClientVersion { get; set; }
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public string Location { get; set; }
    }
}
