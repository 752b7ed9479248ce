using System;
using System.IO;
using System.IO.Compression;

namespace Torroto.Cloud.Common
{
    /// <summary>
    /// Performs gzip compression on the given buffer.
    /// </summary>
    public class DotNetCompressor : ICompressor
    {
        public CompressResult Compress(byte[] buffer, int offset, int length)
        {
            var Result = new CompressResult();

            var levelMem = new MemoryStream();
            // leaveOpen true keeps levelMem usable after gz.Close for GetBuffer and Position.
            var gz = new GZipStream(levelMem, CompressionMode.Compress, true);
            
            gz.Write(buffer, offset, length);
            gz.Flush();
            
            // Close writes the gzip footer; without it the output is incomplete.
            gz.Close();
            
            Result.Buffer = levelMem.GetBuffer();
            // The buffer may be longer than the data; Length marks the valid bytes.
            Result.Length = (int)levelMem.Position;
            
            levelMem.Close();
            levelMem.Dispose();
            return Result;
        }

        public byte[] Decompress(byte[] buffer, int offset, int length, int outlength)
        {
            var msInStream = new MemoryStream(buffer, offset, length);

            var gz = new GZipStream(msInStream, CompressionMode.Decompress);

            byte[] output = new byte[outlength];
            int bytes = 0;
            // One Read may return fewer bytes than asked, so this reads until outlength bytes
            // have come or the data ends; outlength must be the exact original size, any other
            // count throws IOException.
            int read;
            while (bytes < outlength && (read = gz.Read(output, bytes, outlength - bytes)) > 0)
            {
                bytes += read;
            }

            if (bytes != outlength)
            {
                throw new IOException("Unexpected decompressed size");
            }
            gz.Close();

            return output;
        }

        public void Init(CompressOptionEnum compressOption)
        {
            
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
