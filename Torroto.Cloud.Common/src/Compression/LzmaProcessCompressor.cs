/*
 * Compresses a buffer by handing it to a separate helper process over its redirected standard
 * input and reading the result from its standard output. The helper starts on the first Compress
 * call and is reused for later calls on the same instance. Each request is a NewBlock marker, a
 * block ID and a byte count, each a 4-byte integer, followed by the data. The reply must be a
 * BlockOutput marker, the same block ID, a length and that many bytes. Dispose kills the helper
 * and closes both pipes.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.IO;
using Torroto.Cloud.Common.Constants;

namespace Torroto.Cloud.Common.Compression
{
    internal class LzmaProcessCompressor : ICompressor
    {
        /// <summary>
        /// InitProcess sets these three fields together; they stay null until the first Compress.
        /// </summary>
        private Process process;
        private System.IO.Stream stdIn;
        private System.IO.Stream stdOut;

        #region ICompressor Members

        /// <summary>
        /// Options are not passed to the helper, so this does nothing.
        /// </summary>
        public void Init(CompressOptionEnum compressOption)
        {
        }

        private void InitProcess()
        {
            if (process == null)
            {
                // The helper is located by its file name alone and runs without a window.
                ProcessStartInfo psi = new ProcessStartInfo("PeltaLor.exe");
                psi.RedirectStandardInput = true;
                psi.RedirectStandardOutput = true;
                psi.UseShellExecute = false;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;

                process = new Process();
                process.StartInfo = psi;
                process.Start();

                // The raw base streams are used instead of the text reader and writer because the
                // exchange is binary.
                stdIn = process.StandardInput.BaseStream;
                stdOut = process.StandardOutput.BaseStream;
            }
        }

        public CompressResult Compress(byte[] buffer, int offset, int length)
        {
            // The block ID is always 0, and the reply must echo it.
            int blockId = 0;

            InitProcess();
            WriteInt(stdIn, LzmaIpcMarkers.NewBlock);
            WriteInt(stdIn, blockId);
            WriteInt(stdIn, length);


            stdIn.Write(buffer, offset, length);
            stdIn.Flush();

            // This blocks until the helper answers; a closed pipe shows up as EndOfStreamException
            // from ReadBuffer.
            int marker = ReadInt(stdOut);
            if (marker != LzmaIpcMarkers.BlockOutput)
            {
                throw new Exception("Invalid output marker");
            }
            int replyBlockId = ReadInt(stdOut);
            if (replyBlockId != blockId)
            {
                throw new Exception("Mismatched block id");
            }

            // Example: a reply of 3, 0, 512, then 512 bytes yields a CompressResult with a
            // 512-byte Buffer and Length 512.
            int outputLength = ReadInt(stdOut);
            byte[] outputBuffer = new byte[outputLength];
            ReadBuffer(stdOut, outputBuffer, outputLength);

            return new CompressResult { Buffer = outputBuffer, Length = outputLength };
        }

        /// <summary>
        /// Only compression goes through the helper.
        /// </summary>
        public byte[] Decompress(byte[] buffer, int offset, int length, int outlength)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// BitConverter uses the machine's byte order, so both processes must agree on it; on
        /// little-endian hardware the value 1 travels as 01 00 00 00.
        /// </summary>
        private static int ReadInt(System.IO.Stream stream)
        {
            byte[] intbuff = new byte[4];
            ReadBuffer(stream, intbuff, intbuff.Length);

            return BitConverter.ToInt32(intbuff, 0);
        }

        private static void WriteInt(System.IO.Stream stream, int value)
        {
            byte[] valueBuffer = BitConverter.GetBytes(value);
            stream.Write(valueBuffer, 0, valueBuffer.Length);
        }

        private static void ReadBuffer(System.IO.Stream stream, byte[] buffer, int iLength)
        {
            int iIndex = 0;

            // Keeps reading until exactly iLength bytes have arrived, since one Read may return
            // fewer; a read of 0 means the helper closed its output, so this throws.
            while (iIndex < iLength)
            {
                // Example: 8 bytes arriving as 5 and then 3 means one Read of 5, a 10 ms sleep,
                // then a Read of 3.
                if (iIndex > 0)
                {
                    Thread.Sleep(10); //Just for now so we don't spin the process so much
                }

                int read = stream.Read(buffer, iIndex, iLength - iIndex);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                iIndex += read;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // Kill can throw, for example when the helper has already exited; the empty catch
                // swallows that so the pipes and process are still cleaned up.
                if (process != null)
                {
                    process.Kill();
                }
            }
            catch { }
            finally
            {
                // Process.Dispose leaves the pipes open, so they are closed here.
                if (stdIn != null)
                {
                    // stdIn and stdOut are assigned together in InitProcess, so checking stdIn
                    // covers both.
                    stdIn.Dispose();
                    stdOut.Dispose();
                }
                if (process != null)
                {
                    process.Dispose();
                }
            }
        }

        #endregion
    }
}
