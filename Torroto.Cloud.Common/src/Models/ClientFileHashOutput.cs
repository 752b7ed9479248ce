using System.Xml.Serialization;
using Torroto.Cloud.Common;
using Torroto.Cloud.Common.Util;
namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// Derives from BaseOutput, so each file reports its own Result inside the batch.
    /// </summary>
    public class ClientFileHashOutput : BaseOutput
    {
        public string File { get; set; }

        public long CloudLength { get; set; }

        /// <summary>
        /// A results list, 1 byte for every client hash sent to the
        /// cloud, False = 0 - Don't upload, True = 1 - Upload block.
        /// </summary>
        public byte[] CompareResults { get; set; }

        public bool NoChanges { get; set; }

        public bool PartialFile { get; set; }

        public string CloudID { get; set; }
    }
}
