using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Torroto.Cloud.Common.Encryption;

namespace Torroto.Core.Network.Proxy
{
    /// <summary>
    /// One end of a tunnel: a TCP relay that listens on localhost:Port and forwards each accepted
    /// connection to the destination end point. With encryption on, the two ends exchange
    /// length-prefixed AES blocks keyed by the password: the client end encrypts what its local
    /// caller sends and decrypts the replies, the server end does the reverse in front of the
    /// service.
    /// </summary>
    public class ProxyTunnelEndPoint
    {
        public enum TunnelPositionEnum
        {
            /// <summary>
            /// Next to the caller: plain on the listening side, encrypted towards the destination.
            /// </summary>
            ClientEndPoint,

            /// <summary>
            /// Next to the service: encrypted on the listening side, plain towards the destination.
            /// </summary>
            ServerEndPoint
        }

        /// <summary>
        /// The bytes read from a socket per pass; iMaxBlockSize, the largest encrypted block
        /// accepted, adds the IV and padding to it.
        /// </summary>
        private const int iBufferSize = 65536;
        private const int iMaxBlockSize = iBufferSize + 32;

        private static readonly List<ProxyTunnelEndPoint> tunnels = new List<ProxyTunnelEndPoint>();

        private readonly ProxyStartInfo info;
        private readonly List<TcpClient> connections = new List<TcpClient>();
        private TcpListener listener;

        private ProxyTunnelEndPoint(ProxyStartInfo info)
        {
            this.info = info;
            Port = info.Port;
        }

        /// <summary>
        /// The local listening port, known once Start has run.
        /// </summary>
        public int Port { get; private set; }

        public static ProxyTunnelEndPoint Create(ProxyStartInfo info)
        {
            return new ProxyTunnelEndPoint(info);
        }

        /// <summary>
        /// The listener is ready when this returns, so a caller may connect at once.
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, info.Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            lock (tunnels)
            {
                tunnels.Add(this);
            }
            TcpListener acceptListener = listener;
            new Thread(() => AcceptLoop(acceptListener)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and closes the open connections.
        /// </summary>
        public void Stop()
        {
            lock (tunnels)
            {
                tunnels.Remove(this);
            }
            if (listener != null)
            {
                listener.Stop();
            }
            lock (connections)
            {
                connections.ForEach(c => c.Close());
                connections.Clear();
            }
        }

        /// <summary>
        /// Stops every tunnel end point started in this process.
        /// </summary>
        public static void StopAll()
        {
            List<ProxyTunnelEndPoint> all;
            lock (tunnels)
            {
                all = new List<ProxyTunnelEndPoint>(tunnels);
            }
            all.ForEach(t => t.Stop());
        }

        private void AcceptLoop(TcpListener acceptListener)
        {
            try
            {
                while (true)
                {
                    TcpClient local = acceptListener.AcceptTcpClient();
                    new Thread(() => Relay(local)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Relay(TcpClient local)
        {
            TcpClient remote = new TcpClient(info.DestinationEndPoint.AddressFamily);
            lock (connections)
            {
                connections.Add(local);
                connections.Add(remote);
            }
            try
            {
                remote.Connect(info.DestinationEndPoint);
                bool bEncrypt = info.Encrypt && !string.IsNullOrEmpty(info.Password);
                bool bClientEnd = info.Position == TunnelPositionEnum.ClientEndPoint;
                Thread back = new Thread(() => Pump(remote, local, bEncrypt && !bClientEnd, bEncrypt && bClientEnd)) { IsBackground = true };
                back.Start();
                Pump(local, remote, bEncrypt && bClientEnd, bEncrypt && !bClientEnd);
                back.Join();
            }
            catch (Exception)
            {
            }
            finally
            {
                local.Close();
                remote.Close();
                lock (connections)
                {
                    connections.Remove(local);
                    connections.Remove(remote);
                }
            }
        }

        /// <summary>
        /// Copies one direction until the source ends, then ends the sending side of the target.
        /// bEncryptOut wraps what is read into blocks; bDecryptIn unwraps blocks read from the source.
        /// An error closes both connections, which also ends the other direction.
        /// </summary>
        private void Pump(TcpClient source, TcpClient target, bool bEncryptOut, bool bDecryptIn)
        {
            try
            {
                Stream input = source.GetStream();
                Stream output = target.GetStream();
                IEncryptor encryptor = null;
                if (bEncryptOut || bDecryptIn)
                {
                    // One encryptor per direction: an instance must not encrypt and decrypt at once.
                    encryptor = new DefaultAESEncryptor();
                    encryptor.Initialize(info.Password);
                }
                byte[] buffer = new byte[iBufferSize];
                while (true)
                {
                    byte[] data;
                    int iLength;
                    if (bDecryptIn)
                    {
                        byte[] header = ReadBlock(input, 4);
                        if (header == null)
                        {
                            break;
                        }
                        int iBlockLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0));
                        if (iBlockLength < 32 || iBlockLength > iMaxBlockSize)
                        {
                            throw new InvalidDataException("Invalid tunnel block length");
                        }
                        byte[] block = ReadBlock(input, iBlockLength);
                        if (block == null)
                        {
                            throw new EndOfStreamException();
                        }
                        data = encryptor.Decrypt(block, 0, block.Length);
                        iLength = data.Length;
                    }
                    else
                    {
                        iLength = input.Read(buffer, 0, buffer.Length);
                        if (iLength <= 0)
                        {
                            break;
                        }
                        data = buffer;
                    }

                    if (bEncryptOut)
                    {
                        byte[] block = encryptor.Encrypt(data, 0, iLength);
                        output.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(block.Length)), 0, 4);
                        data = block;
                        iLength = block.Length;
                    }
                    output.Write(data, 0, iLength);
                }
                target.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                source.Close();
                target.Close();
            }
        }

        /// <summary>
        /// Reads exactly iCount bytes; null when the stream ends before the first byte.
        /// </summary>
        private static byte[] ReadBlock(Stream input, int iCount)
        {
            byte[] block = new byte[iCount];
            int iRead = 0;
            while (iRead < iCount)
            {
                int iChunk = input.Read(block, iRead, iCount - iRead);
                if (iChunk <= 0)
                {
                    if (iRead == 0)
                    {
                        return null;
                    }
                    throw new EndOfStreamException();
                }
                iRead += iChunk;
            }
            return block;
        }
    }
}
