using System;
using System.Linq;
using System.IO;
using SevenZip;
using System.IO.Compression;
using CompressionLevel = SevenZip.CompressionLevel;

namespace Torroto.Cloud.Common.Compression
{
    /// <summary>
    /// Lempel-Ziv-Markov chain-Algorithm
    /// Lzma compression settings and encoder/decoder.
    /// </summary>
    public class ComboCompressor : ICompressor
    {
        /// <summary>
        /// Used when Init is never called or is passed an option not listed in its switch.
        /// </summary>
        private CompressionLevel compressionLevel = CompressionLevel.Normal;

        public void Init(CompressOptionEnum compressOption)
        {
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
        /// Compresses a buffer with gzip and then compresses the result with Lzma.
        /// </summary>
        public CompressResult Compress(byte[] buffer, int offset, int length)
        {
            var result = new CompressResult();
            // Holds the gzip output, which then becomes the input of the LZMA step below.
            var levelMem = new MemoryStream();
            //Create a compression stream object
            var gz = new GZipStream(levelMem, CompressionMode.Compress, true);

            //Write our decompressed buffer to the stream which compresses it via deflates
            gz.Write(buffer, offset, length);
            gz.Flush();
            // Closing writes the gzip footer. The stream was opened with leaveOpen true, so
            // levelMem can still be read afterwards.
            gz.Close();
            //place the results in var result so we can return them from this function
            result.Buffer = levelMem.GetBuffer();
            // GetBuffer returns the whole internal array, which may be longer than the data.
            // Position marks where the valid gzip bytes end.
            result.Length = (int)levelMem.Position;

            //Close and dispose of our memory object so we don't waste a bunch of extra memory
            levelMem.Close();
            levelMem.Dispose();

            // This lock is shared with LzmaCompressor, so only one SevenZip compress or extract
            // runs at a time in the process.
            lock (LzmaCompressor.compressAsync)
            {
                //Create a new memory stream of the results from our deflate compress
                MemoryStream gzStream = new MemoryStream(result.Buffer, 0, result.Length);
                //Create a new memory stream which will hold the result of our lzma compression
                MemoryStream msStream = new MemoryStream();

                SevenZipCompressor sevenZip = new SevenZipCompressor();
                //Here we set our custom lzma parameters
                sevenZip.CustomParameters.Add("mt", "on");
                sevenZip.CompressionLevel = compressionLevel;
                sevenZip.CompressionMethod = CompressionMethod.Lzma;

                sevenZip.CompressStream(gzStream, msStream, string.Empty);
                result.Buffer = msStream.ToArray();
                // ToArray gives an exact-size copy, so Length equals Buffer.Length here.
                result.Length = result.Buffer.Length;
            }

            return result;
        }

        /// <summary>
        /// The LZMA layer, applied last by Compress, is undone first. outlength must equal the size
        /// the gzip layer then gives, otherwise IOException is thrown.
        /// </summary>
        public byte[] Decompress(byte[] buffer, int offset, int length, int outlength)
        {
            byte[] output = null;

            lock (LzmaCompressor.compressAsync)
            {
                //Stream the compressed input into a lzma memory stream for our seven zip stream
                MemoryStream msStream = new MemoryStream(buffer, offset, length);
                MemoryStream msOutStream = new MemoryStream();

                // Only entry 0 of the archive is extracted.
                using (SevenZipExtractor sevenZip = new SevenZipExtractor(msStream))
                {
                    sevenZip.ExtractFile(0, msOutStream);
                    output = msOutStream.ToArray();
                }
                msOutStream.Close();
                msStream.Close();
            }

            //Read the gzip output of the lzma step
            var msInStream = new MemoryStream(output);

            //Create our deflate
            var gz = new GZipStream(msInStream, CompressionMode.Decompress);

            //Read our decompressed data from our deflate into a byte array with lenght of outlength
            output = new byte[outlength];
            // One Read may return fewer bytes than asked, so this reads until outlength bytes
            // have come or the data ends.
            int bytes = 0;
            int read;
            while (bytes < outlength && (read = gz.Read(output, bytes, outlength - bytes)) > 0)
            {
                bytes += read;
            }
            if (bytes != outlength || gz.ReadByte() != -1)
            {
                throw new IOException("Unexpected decompressed size");
            }
            gz.Close();
            
            //return our end results.
            return output;
        }

        public void Dispose()
        {
        }
    }
}
