namespace Torroto.Cloud.Common.Constants
{
    /// <summary>
    /// Markers exchanged with the Lzma compression process.
    /// </summary>
    public class LzmaIpcMarkers
    {
        /// <summary>
        /// Sent as 4-byte ints over the helper pipes; both processes must agree on these values.
        /// </summary>
        public const int NewBlock = 1;
        public const int EndOfBlocks = 2;
        public const int BlockOutput = 3;
    }
}
