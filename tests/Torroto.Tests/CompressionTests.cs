/*
 * Checks the compressors handed out by CompressorFactory, using a generated block that repeats
 * enough to shrink. It covers round trips for ids 0, 2 and 3, LZMA at every CompressOptionEnum
 * level on a slice taken from inside a buffer, the exact exception for an unknown id, and
 * IOException when the expected length is wrong. Id 1 is the multithreaded LZMA path that runs the
 * PeltaLor helper process. The "PeltaLor" collection keeps these tests from running alongside
 * PeltaLorTests, because one test here switches the current directory that the helper is started
 * from.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Torroto.Cloud.Common;
using Torroto.Cloud.Common.Compression;
using Xunit;

namespace Torroto.Tests
{
    [Collection("PeltaLor")]
    public class CompressionTests
    {
        internal static byte[] SampleBlock(int size)
        {
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++)
            {
                // The 13-character phrase repeats, and every 1000 bytes each character shifts up
                // by one. For example, i = 1005 gives index 4, 'u', plus 1, which is 'v'. The byte
                // cast wraps once the sum passes 255.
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
            // 20000 bytes spans several of the 1000-byte shifts, so the data is varied yet still
            // compressible.
            byte[] data = SampleBlock(20000);
            ICompressor compressor = CompressorFactory.GetCompressor(algorithmId);

            CompressResult result = compressor.Compress(data, 0, data.Length);
            byte[] back = compressor.Decompress(result.Buffer, 0, result.Length, data.Length);

            Assert.Equal(data, back);
            // Only ids 2 and 3 must make the data smaller; id 0 has to round-trip but may give
            // equal or larger output.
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
                // Each option gets a fresh instance, and Init runs before Compress.
                LzmaCompressor compressor = new LzmaCompressor();
                compressor.Init(option);

                // Compressing from offset 100 shows that the offset is honoured. The result is
                // compared with the same 40000-byte slice.
                CompressResult result = compressor.Compress(data, 100, 40000);

                Assert.Equal(new ArraySegment<byte>(data, 100, 40000), compressor.Decompress(result.Buffer, 0, result.Length, 40000));
            }
        }

        [Fact]
        public void UnknownAlgorithmThrows()
        {
            // Assert.Throws requires exactly Exception, not a subclass, and the message must name
            // the bad id.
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
                // Asking for one byte more than was compressed must fail with IOException for each
                // of the three compressors.
                Assert.Throws<IOException>(() => compressor.Decompress(result.Buffer, 0, result.Length, data.Length + 1));
            }
        }

        [Fact]
        public void MultithreadedLzmaCompressesThroughPeltaLor()
        {
            byte[] data = SampleBlock(300000);
            using (ICompressor compressor = CompressorFactory.GetCompressor(1))
            {
                // Id 1 is expected to give LzmaProcessCompressor, the helper-process path.
                Assert.Equal("LzmaProcessCompressor", compressor.GetType().Name);

                // The same instance compresses twice, with 300000 and then 299999 bytes, so it
                // must stay usable after the first block.
                for (int block = 0; block < 2; block++)
                {
                    CompressResult result = compressor.Compress(data, 0, data.Length - block);
                    // A plain in-process LzmaCompressor decodes the helper's output, so both must
                    // produce the same format.
                    byte[] back = new LzmaCompressor().Decompress(result.Buffer, 0, result.Length, data.Length - block);
                    Assert.Equal(new ArraySegment<byte>(data, 0, data.Length - block), back);
                }
            }
        }

        [Fact]
        public void MultithreadedLzmaThrowsWhenTheHelperClosesItsOutput()
        {
            // A helper that closes its output at once and then takes whatever it is sent.
            string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(sFolder);
            // The script is named PeltaLor.exe so that it is picked up in place of the helper. It
            // runs through its shebang, which needs a Unix-like system, and the chmod below makes
            // it executable.
            File.WriteAllText(Path.Combine(sFolder, "PeltaLor.exe"), "#!/bin/sh\nexec >&-\ncat >/dev/null\n");
            Process.Start("chmod", "+x " + Path.Combine(sFolder, "PeltaLor.exe")).WaitForExit();
            string sKept = Environment.CurrentDirectory;
            // The factory's helper is looked up in the current directory, so it is pointed at the
            // temporary folder. The original is restored in finally.
            Environment.CurrentDirectory = sFolder;
            try
            {
                byte[] data = SampleBlock(1000);
                using (ICompressor compressor = CompressorFactory.GetCompressor(1))
                {
                    // Compress runs as a task so the wait can be bounded. If it hung, Wait would
                    // return false after 10 seconds and Assert.Throws would fail.
                    Task compress = Task.Run(() => compressor.Compress(data, 0, data.Length));

                    AggregateException ex = Assert.Throws<AggregateException>(() => compress.Wait(10000));
                    // Wait wraps the compressor's failure in AggregateException. The inner
                    // exception must be EndOfStreamException, which is raised when the helper's
                    // output ends early.
                    Assert.IsType<EndOfStreamException>(ex.InnerException);
                }
            }
            finally
            {
                // The directory is restored before the folder is deleted, because the process must
                // not keep it as its current directory.
                Environment.CurrentDirectory = sKept;
                Directory.Delete(sFolder, true);
            }
        }
    }
}
