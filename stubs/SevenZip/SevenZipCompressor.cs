// Stand-in for SevenZipSharp's SevenZipCompressor (no registry serves SevenZipSharp): only the
// members this project calls, doing real LZMA through SharpCompress.
using System;
using System.Collections.Generic;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public enum CompressionLevel
    {
        Fast,
        Normal,
        Ultra
    }

    public enum CompressionMethod
    {
        Lzma
    }

    public class SevenZipCompressor
    {
        public SevenZipCompressor()
        {
            CustomParameters = new Dictionary<string, string>();
            CompressionLevel = CompressionLevel.Normal;
            CompressionMethod = CompressionMethod.Lzma;
        }

        public Dictionary<string, string> CustomParameters { get; private set; }

        public CompressionLevel CompressionLevel { get; set; }

        public CompressionMethod CompressionMethod { get; set; }

        /// <summary>
        /// Writes one LZMA entry: the 5 property bytes, the 8-byte unpacked length, then the data.
        /// The password is not applied.
        /// </summary>
        public void CompressStream(Stream inStream, Stream outStream, string password)
        {
            MemoryStream data = new MemoryStream();
            inStream.CopyTo(data);

            MemoryStream packed = new MemoryStream();
            LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(false, DictionarySize()), false, packed);
            lzma.Write(data.GetBuffer(), 0, (int)data.Length);
            lzma.Close();

            outStream.Write(lzma.Properties, 0, lzma.Properties.Length);
            outStream.Write(BitConverter.GetBytes(data.Length), 0, 8);
            byte[] packedBytes = packed.ToArray();
            outStream.Write(packedBytes, 0, packedBytes.Length);
        }

        private int DictionarySize()
        {
            switch (CompressionLevel)
            {
                case CompressionLevel.Fast:
                    return 1 << 16;
                case CompressionLevel.Ultra:
                    return 1 << 24;
                default:
                    return 1 << 20;
            }
        }
    }
}
