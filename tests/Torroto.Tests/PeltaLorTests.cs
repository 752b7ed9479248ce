/*
 * Runs the PeltaLor helper directly and checks its stdin/stdout framing. A compress command is 1,
 * then block ID, length and data, each number as 4 bytes. Unknown 4-byte commands are skipped, and
 * 2 ends the stream. Each block comes back as command 3 with the same ID and length, followed by
 * LZMA data that LzmaCompressor decodes. The output must end exactly after the second reply.
 */
using System;
using System.Diagnostics;
using System.IO;
using Torroto.Cloud.Common.Compression;
using Xunit;

namespace Torroto.Tests
{
    // Shares the current folder, where PeltaLor.exe is started from, with CompressionTests.
    [Collection("PeltaLor")]
    public class PeltaLorTests
    {
        [Fact]
        public void CompressesTwoBlocksInOneStreamSkipsUnknownCommandsAndEndsOnTwo()
        {
            byte[] first = CompressionTests.SampleBlock(70000);
            byte[] second = CompressionTests.SampleBlock(1234);
            MemoryStream input = new MemoryStream();
            // The 70000-byte block is larger than the 1000-byte steps of the sample data, so many
            // shifts occur within one block.
            WriteFrame(input, 7, first);
            // Any other command is skipped.
            input.Write(BitConverter.GetBytes(5), 0, 4);
            // A second block after the skipped command shows the stream stays in step.
            WriteFrame(input, 8, second);
            input.Write(BitConverter.GetBytes(2), 0, 4);

            // The relative name is resolved from the current directory, which the collection keeps
            // from changing during this test.
            ProcessStartInfo psi = new ProcessStartInfo("PeltaLor.exe");
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.UseShellExecute = false;
            using (Process process = Process.Start(psi))
            {
                process.StandardInput.BaseStream.Write(input.ToArray(), 0, (int)input.Length);
                // Closing stdin after writing everything lets the helper reach the end of its
                // input.
                process.StandardInput.Close();
                MemoryStream output = new MemoryStream();
                // All output is read before WaitForExit, so the helper never stalls on a full
                // output pipe.
                process.StandardOutput.BaseStream.CopyTo(output);
                Assert.True(process.WaitForExit(30000));
                Assert.Equal(0, process.ExitCode);

                BinaryReader reader = new BinaryReader(new MemoryStream(output.ToArray()));
                Assert.Equal(first, ReadFrame(reader, 7, first.Length));
                Assert.Equal(second, ReadFrame(reader, 8, second.Length));
                // Nothing may follow the second reply.
                Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
            }
        }

        private static void WriteFrame(Stream stream, int blockId, byte[] data)
        {
            stream.Write(BitConverter.GetBytes(1), 0, 4);
            stream.Write(BitConverter.GetBytes(blockId), 0, 4);
            stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            stream.Write(data, 0, data.Length);
        }

        private static byte[] ReadFrame(BinaryReader reader, int blockId, int originalLength)
        {
            Assert.Equal(3, reader.ReadInt32());
            Assert.Equal(blockId, reader.ReadInt32());
            int length = reader.ReadInt32();
            byte[] packed = reader.ReadBytes(length);
            // The packed bytes must decode to the original length with in-process LZMA.
            return new LzmaCompressor().Decompress(packed, 0, packed.Length, originalLength);
        }
    }
}
