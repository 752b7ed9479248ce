using System;

namespace Torroto.Cloud.Common
{
    /// <summary>
    /// The output buffer of a compression and the number of valid bytes in it.
    /// </summary>
    public class CompressResult
    {
        /// <summary>
        /// May be longer than Length; only the first Length bytes are valid.
        /// </summary>
        public byte[] Buffer { get; set; }

        public int Length { get; set; }
    }
}
