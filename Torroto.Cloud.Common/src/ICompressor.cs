using System;

namespace Torroto.Cloud.Common
{
    public enum CompressOptionEnum
    {
        Fast,
        Normal,
        Ultra
    }

    /// <summary>
    /// A block compressor chosen by algorithm id through CompressorFactory.
    /// </summary>
    public interface ICompressor : IDisposable
    {
        void Init(CompressOptionEnum compressOption);

        CompressResult Compress(byte[] buffer, int offset, int length);

        /// <summary>
        /// outlength is the size of the original data.
        /// </summary>
        byte[] Decompress(byte[] buffer, int offset, int length, int outlength);
    }
}
