// Stand-in for SevenZipSharp's SevenZipExtractor (no registry serves SevenZipSharp): reads back
// the single LZMA entry that the stand-in SevenZipCompressor writes, through SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public class SevenZipExtractor : IDisposable
    {
        private readonly Stream archive;

        public SevenZipExtractor(Stream archiveStream)
        {
            archive = archiveStream;
        }

        /// <summary>
        /// The archive holds one entry, so only index 0 exists.
        /// </summary>
        public void ExtractFile(int index, Stream outStream)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            byte[] properties = ReadExactly(5);
            long length = BitConverter.ToInt64(ReadExactly(8), 0);
            using (LzmaStream lzma = new LzmaStream(properties, archive, archive.Length - archive.Position, length))
            {
                lzma.CopyTo(outStream);
            }
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = archive.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException("Archive is truncated");
                }
                read += n;
            }
            return buffer;
        }

        public void Dispose()
        {
        }
    }
}
