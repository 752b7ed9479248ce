using System;
using System.IO;
using System.Threading;
using Torroto.Cloud.Common;
using Torroto.Cloud.Common.Compression;
using Torroto.Cloud.Common.Constants;

namespace PeltaLor
{
    class Program
    {
        static Stream stdIn;
        static Stream stdOut;
        static ICompressor lzmaCompressor;

        static void Main(string[] args)
        {
            stdIn = Console.OpenStandardInput();
            stdOut = Console.OpenStandardOutput();

            lzmaCompressor = new LzmaCompressor();

            RunLoop();
        }

        private static void RunLoop()
        {
            int cmd;
            do
            {
                cmd = ReadInt(stdIn);
                // Any command other than NewBlock or EndOfBlocks is read as a bare integer and skipped.
                switch (cmd)
                {
                    case LzmaIpcMarkers.NewBlock:
                        CompressBlock();
                        break;
                }
            }
            while (cmd != LzmaIpcMarkers.EndOfBlocks);
        }

        /// <summary>
        /// Called once the stdIn process signals there is an input
        /// block to compress, handles compressing it and sending
        /// back the output.
        /// </summary>
        private static void CompressBlock()
        {
            // Every NewBlock command is followed by a block number and a byte count, then exactly that
            // many data bytes; reading fewer would desynchronise every later message.
            int blockIndex = ReadInt(stdIn);
            int bufferLength = ReadInt(stdIn);

            byte[] buffer = new byte[bufferLength];
            ReadBuffer(stdIn, buffer, bufferLength);

            CompressResult result = lzmaCompressor.Compress(buffer, 0, bufferLength);

            // write the output message
            WriteInt(stdOut, LzmaIpcMarkers.BlockOutput);
            WriteInt(stdOut, blockIndex);
            WriteInt(stdOut, result.Length);
            stdOut.Write(result.Buffer, 0, result.Length);
            // Flushing ensures the parent receives the whole reply before this process blocks
            // waiting for the next command.
            stdOut.Flush();
        }

        /// <summary>
        /// This is an implementation of reading a 4 byte integer, taking into
        /// account how reading streams are only guaranteed to Read between 1
        /// and the length of the buffer sent to read.
        /// </summary>
        private static Int32 ReadInt(Stream stream)
        {
            byte[] i32 = new byte[4];
            ReadBuffer(stream, i32, i32.Length);
            // BitConverter uses the machine's byte order, so the parent must write these four
            // bytes in the same order; on little-endian hardware the value 1 arrives as 01 00 00
            // 00.
            return BitConverter.ToInt32(i32, 0);
        }

        /// <summary>
        /// Writes a 4 byte integer to the stream.
        /// </summary>
        private static void WriteInt(Stream stream, Int32 value)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// This should always read iLength bytes, or block, or fail with a throw.
        /// </summary>
        private static void ReadBuffer(Stream stream, Byte[] buffer, int iLength)
        {
            for (int i = 0; i < iLength; )
            {
                if (i > 0)
                    System.Threading.Thread.Sleep(10);

                // Asking only for the remaining iLength - i bytes keeps a short read from running
                // into the next message in the stream.
                int read = stream.Read(buffer, i, iLength - i);
                // A zero-byte read means the parent closed the pipe, so this throws rather than
                // looping forever on a partial message.
                if (read <= 0)
                    throw new EndOfStreamException();
                i += read;
            }
        }

        private static void SelfTest()
        {
            Thread testThread = new Thread(new ThreadStart(SelfTestWorker));
            testThread.Start();
        }

        private static void SelfTestWorker()
        {
            byte[] testData = new byte[262144];

            int iBlock = 0;
            for (int i = 0; i < 100; ++i)
            {
                // write the input message
                WriteInt(stdIn, LzmaIpcMarkers.NewBlock);
                WriteInt(stdIn, iBlock);
                WriteInt(stdIn, testData.Length);
                stdIn.Write(testData, 0, testData.Length);
                stdIn.Flush();

                // simulate reading the output message
                int outputMarker = ReadInt(stdOut);
                if (outputMarker != LzmaIpcMarkers.BlockOutput)
                    throw new Exception("Invalid output marker");
                int blockId = ReadInt(stdOut);
                if (blockId != iBlock)
                    throw new Exception("Mismatched block id");
                int outputLength = ReadInt(stdOut);

                byte[] outputBuffer = new byte[outputLength];
                ReadBuffer(stdOut, outputBuffer, outputLength);
            }

            WriteInt(stdIn, LzmaIpcMarkers.EndOfBlocks);
        }
    }
}
