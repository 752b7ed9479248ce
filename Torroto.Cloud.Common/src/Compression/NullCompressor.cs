/*
 * Passes data through unchanged. Compress returns the caller's own array with the given length,
 * and Decompress returns its input array as is. No copy is made, so later edits to that array show
 * through.
 */
using System;

namespace Torroto.Cloud.Common.Compression
{
    internal class NullCompressor : ICompressor
    {
        #region ICompressor Members

        public void Init(CompressOptionEnum compressOption)
        {
        }

        public CompressResult Compress(byte[] buffer, int offset, int length)
        {
            return new CompressResult { Buffer = buffer, Length = length };
        }

        public byte[] Decompress(byte[] buffer, int offset, int length, int outlength)
        {
            return buffer;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
