using System.Xml.Serialization;

using Torroto.Cloud.Common;
using Torroto.Cloud.Common.Util;

namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// Request for one file's block hashes. Hashes is a jagged array, one byte array per hash.
    /// </summary>
    public class ClientFileHashInput
    {
        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        /// <value>The file.</value>
        public string File { get; set; }

        /// <summary>
        /// Gets or sets the version ID.
        /// </summary>
        /// <value>The version ID.</value>
        public string VersionID { get; set; }

        /// <summary>
        /// Gets or sets the length of the client.
        /// </summary>
        /// <value>The length of the client.</value>
        public long ClientLength { get; set; }

        /// <summary>
        /// Gets or sets the size of the block.
        /// </summary>
        /// <value>The size of the block.</value>
        public int BlockSize { get; set; }

        /// <summary>
        /// Gets or sets the hashes.
        /// </summary>
        /// <value>The hashes.</value>
        public byte[][] Hashes { get; set; }

        /// <summary>
        /// Gets the num blocks.
        /// </summary>
        /// <value>The num blocks.</value>
        [XmlIgnore]
        public int NumBlocks
        {
            // Derived and not sent, since XmlIgnore keeps it out of XML. It is recomputed from
            // ClientLength and BlockSize on every get.
            get { return BackupUtil.GetNumBlocks(ClientLength, BlockSize); }
        }

        /// <summary>
        /// Gets or sets the cloud ID.
        /// </summary>
        /// <value>The cloud ID.</value>
        public string CloudID { get; set; }
    }
}
