using System;
using System.IO;
using Torroto.Cloud.Common;
using Torroto.Cloud.Common.Compression;
using Xunit;

namespace Torroto.Tests
{
    public class CompressionTests
    {
        internal static byte[] SampleBlock(int size)
        {
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++)
            {
                data[i] = (byte)("backup block "[i % 13] + i / 1000);
            }
            return data;
        }

        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        [InlineData(3)]
        public void FactoryCompressorRoundTripsBlock(int algorithmId)
        {
            byte[] data = SampleBlock(20000);
            ICompressor compressor = CompressorFactory.GetCompressor(algorithmId);

            CompressResult result = compressor.Compress(data, 0, data.Length);
            byte[] back = compressor.Decompress(result.Buffer, 0, result.Length, data.Length);

            Assert.Equal(data, back);
            if (algorithmId != 0)
            {
                Assert.True(result.Length < data.Length);
            }
        }

        [Fact]
        public void LzmaRoundTripsBlockAtEveryLevel()
        {
            byte[] data = SampleBlock(50000);
            foreach (CompressOptionEnum option in Enum.GetValues(typeof(CompressOptionEnum)))
            {
                LzmaCompressor compressor = new LzmaCompressor();
                compressor.Init(option);

                CompressResult result = compressor.Compress(data, 100, 40000);

                Assert.Equal(new ArraySegment<byte>(data, 100, 40000), compressor.Decompress(result.Buffer, 0, result.Length, 40000));
            }
        }

        [Fact]
        public void UnknownAlgorithmThrows()
        {
            Exception ex = Assert.Throws<Exception>(() => CompressorFactory.GetCompressor(4));
            Assert.Contains("4", ex.Message);
        }

        [Fact]
        public void WrongExpectedLengthThrowsIOException()
        {
            byte[] data = SampleBlock(5000);
            foreach (ICompressor compressor in new ICompressor[] { new LzmaCompressor(), new DotNetCompressor(), new ComboCompressor() })
            {
                CompressResult result = compressor.Compress(data, 0, data.Length);
                Assert.Throws<IOException>(() => compressor.Decompress(result.Buffer, 0, result.Length, data.Length + 1));
            }
        }

        [Fact]
        public void MultithreadedLzmaCompressesThroughPeltaLor()
        {
            byte[] data = SampleBlock(300000);
            using (ICompressor compressor = CompressorFactory.GetCompressor(1))
            {
                Assert.Equal("LzmaProcessCompressor", compressor.GetType().Name);

                for (int block = 0; block < 2; block++)
                {
                    CompressResult result = compressor.Compress(data, 0, data.Length - block);
                    byte[] back = new LzmaCompressor().Decompress(result.Buffer, 0, result.Length, data.Length - block);
                    Assert.Equal(new ArraySegment<byte>(data, 0, data.Length - block), back);
                }
            }
        }
    }
}
