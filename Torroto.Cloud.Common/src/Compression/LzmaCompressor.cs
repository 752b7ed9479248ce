/*
 * Compresses and decompresses in-memory buffers with LZMA through the SevenZip library. Each call
 * wraps the input window in a MemoryStream, runs the library while holding a lock on the static
 * compressAsync object, and copies the output to a new array. ComboCompressor takes the same lock,
 * so across the process only one LZMA compression or extraction from either class runs at a time.
 * The level set by Init is kept per instance.
 */
using System;
using System.Linq;
using System.IO;
using SevenZip;

namespace Torroto.Cloud.Common.Compression
{
    /// <summary>
    /// Lempel-Ziv-Markov chain-Algorithm
    /// Lzma compression settings and encoder/decoder.
    /// </summary>
    public class LzmaCompressor : ICompressor
    {
        const int iBuffIncrement = 1048576; //1MB of data
        //Lockable object for compressing large scale streams/buffers
        public static object compressAsync = new object();
        /// <summary>
        /// Starts at Fast, unlike ComboCompressor's Normal, and stays Fast until Init picks another
        /// level.
        /// </summary>
        private CompressionLevel compressionLevel = CompressionLevel.Fast;

        public void Init(CompressOptionEnum compressOption)
        {
            // An enum value not listed here leaves the current level unchanged.
            switch (compressOption)
            {
                case CompressOptionEnum.Fast:
                    compressionLevel = CompressionLevel.Fast;
                    break;
                case CompressOptionEnum.Normal:
                    compressionLevel = CompressionLevel.Normal;
                    break;
                case CompressOptionEnum.Ultra:
                    compressionLevel = CompressionLevel.Ultra;
                    break;
            }
        }

        /// <summary>
        /// Compress a buffer via Lzma.
        /// </summary>
        /// <param name="buffer">Buffer to compress.</param>
        /// <returns>Compressed buffer.</returns>
        public CompressResult Compress(byte[] buffer, int offset, int length)
        {
            var result = new CompressResult();
            //Create our compression for lzma
            lock (compressAsync)
            {
                // The stream covers only buffer[offset .. offset + length), so bytes outside that
                // window are never read.
                MemoryStream msInStream = new MemoryStream(buffer, offset, length);
                MemoryStream msOutStream = new MemoryStream();
                SevenZipCompressor sevenZip = new SevenZipCompressor();
                //Here we set our custom lzma parameters
                sevenZip.CustomParameters.Add("mt", "on");
                sevenZip.CompressionLevel = compressionLevel;
                sevenZip.CompressionMethod = CompressionMethod.Lzma;
    
                sevenZip.CompressStream(msInStream, msOutStream, string.Empty);

                // ToArray copies exactly the written bytes, so Length always equals Buffer.Length
                // here, unlike the gzip path, whose buffer can be longer than Length.
                result.Buffer = msOutStream.ToArray();
                result.Length = result.Buffer.Length;
            }

            return result;
        }

        /// <summary>
        /// Decompress a buffer via Lzma.
        /// </summary>
        /// <param name="buffer">Buffer to decompress.</param>
        /// <returns>Decompressed buffer.</returns>
        public byte[] Decompress(byte[] buffer, int offset, int length, int outlength)
        {
            byte[] output = null;

            lock (compressAsync)
            {
                MemoryStream msInStream = new MemoryStream(buffer, offset, length);
                MemoryStream msOutStream = new MemoryStream();

                using (SevenZipExtractor sevenZip = new SevenZipExtractor(msInStream))
                {
                    sevenZip.ExtractFile(0, msOutStream);
                    // The whole entry is extracted before this check, and any difference throws
                    // IOException; for example, outlength 4096 with 4000 bytes extracted fails.
                    if (outlength != msOutStream.Length)
                    {
                        throw new IOException("Unexpected decompressed size");
                    }
                    output = msOutStream.ToArray();
                }
                msOutStream.Close();
                msInStream.Close();
            }

            return output;
        }

        #region IDisposable Members

        /// <summary>
        /// The instance holds no unmanaged state of its own, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
