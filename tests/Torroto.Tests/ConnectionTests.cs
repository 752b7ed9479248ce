/*
 * Covers the saved connection history and the proxy tunnel. The history test moves the user's real
 * "connections" file aside and puts it back afterwards. The tunnel tests send text through tunnels
 * to a local echo server that upper-cases what it receives, so a correct reply shows data crossed
 * both ways. A pair of encrypted tunnel ends passes data only when both use the same password.
 * Plain bytes sent straight to the server end get no answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Torroto.Core.Constants;
using Torroto.Core.Network.Proxy;
using Torroto.UI.ManagementStudio;
using Xunit;

namespace Torroto.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void HistoryRemembersConnectionsNewestFirstWithSavedPassword()
        {
            string sFile = string.Format("{0}\\{1}", FolderConstants.AppDataFolderPath, "connections");
            // Any existing history is kept in memory so that finally can restore it after the test
            // deletes and rewrites the file.
            byte[] kept = File.Exists(sFile) ? File.ReadAllBytes(sFile) : null;
            File.Delete(sFile);
            try
            {
                // With no file on disk, Load gives an empty history rather than failing.
                Assert.Empty(Load().ConnectionHistory);

                ConnectHistory history = new ConnectHistory();
                history.Add("backup-a", "s3cret", "8320");
                // The pauses give each entry a distinct time, which decides the newest-first
                // order.
                Thread.Sleep(20);
                history.Add("backup-b", "", "8400");
                Thread.Sleep(20);
                // A different-case name replaces the "backup-a" entry. It moves to the front with
                // the new spelling, password and port.
                history.Add("BACKUP-A", "other", "8321");

                // Neither password may appear as plain text in the saved file.
                Assert.DoesNotContain("s3cret", File.ReadAllText(sFile));
                Assert.DoesNotContain("other", File.ReadAllText(sFile));
                ConnectHistory loaded = Load();
                Assert.Equal(new[] { "BACKUP-A", "backup-b" }, loaded.ConnectionHistory.Select(i => i.ServerName));
                ConnectHistoryItem item = loaded.GetConnectItem("backup-a");
                Assert.Equal("other", item.Password);
                Assert.Equal(8321, item.Port);
                // An empty password loads back as an empty string, not null.
                Assert.Equal(string.Empty, loaded.GetConnectItem("backup-b").Password);
            }
            finally
            {
                File.Delete(sFile);
                if (kept != null)
                {
                    File.WriteAllBytes(sFile, kept);
                }
            }
        }

        /// <summary>
        /// ConnectWindow's loader; internal, and the WPF attributes of its assembly keep Mono from
        /// granting InternalsVisibleTo, so it is called through reflection.
        /// </summary>
        private static ConnectHistory Load()
        {
            // GetMethod finds the static non-public Load, and Invoke(null, null) calls it with no
            // instance and no arguments.
            return (ConnectHistory)typeof(ConnectHistory).GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }

        [Fact]
        public void TunnelForwardsBothWaysPlain()
        {
            TcpListener echo = StartEcho();
            // A client end with no password forwards bytes unchanged, so the reply is just the
            // upper-cased text.
            ProxyTunnelEndPoint tunnel = Tunnel(((IPEndPoint)echo.LocalEndpoint).Port, ProxyTunnelEndPoint.TunnelPositionEnum.ClientEndPoint, null);
            try
            {
                Assert.Equal("HELLO", Exchange(tunnel.Port, "hello"));
            }
            finally
            {
                tunnel.Stop();
                echo.Stop();
            }
        }

        [Fact]
        public void TunnelWithPasswordEncryptsBetweenItsEnds()
        {
            TcpListener echo = StartEcho();
            ProxyTunnelEndPoint serverEnd = Tunnel(((IPEndPoint)echo.LocalEndpoint).Port, ProxyTunnelEndPoint.TunnelPositionEnum.ServerEndPoint, "pass phrase");
            // The chain is clientEnd to serverEnd to the echo server. All three share one echo
            // server, so each reply depends only on the tunnel end that was used.
            ProxyTunnelEndPoint clientEnd = Tunnel(serverEnd.Port, ProxyTunnelEndPoint.TunnelPositionEnum.ClientEndPoint, "pass phrase");
            ProxyTunnelEndPoint wrongClientEnd = Tunnel(serverEnd.Port, ProxyTunnelEndPoint.TunnelPositionEnum.ClientEndPoint, "wrong phrase");
            try
            {
                Assert.Equal("SECRET TEXT", Exchange(clientEnd.Port, "secret text"));
                // With the wrong password, nothing comes back; either the reply is empty or the
                // read fails, which Exchange reports as "".
                Assert.Equal("", Exchange(wrongClientEnd.Port, "secret text"));

                // Talking to the server end directly: plain bytes are not taken as a block.
                Assert.Equal("", Exchange(serverEnd.Port, "secret text"));
            }
            finally
            {
                // StopAll stops all three ends, including wrongClientEnd, which is not held
                // anywhere else.
                ProxyTunnelEndPoint.StopAll();
                echo.Stop();
            }
        }

        private static ProxyTunnelEndPoint Tunnel(int iDestinationPort, ProxyTunnelEndPoint.TunnelPositionEnum position, string sPassword)
        {
            ProxyStartInfo info = new ProxyStartInfo();
            info.DestinationEndPoint = NetworkUtil.GetEndPoint("localhost", iDestinationPort);
            info.Position = position;
            // Encryption is turned on only when a password is given; null means a plain tunnel.
            info.Encrypt = sPassword != null;
            info.Password = sPassword;
            // Each end gets its own free port, searched from ServerManagerOutgoingBasePort, so
            // several ends can listen at once.
            info.Port = NetworkUtil.GetFreePort(PortNumbers.ServerManagerOutgoingBasePort);
            ProxyTunnelEndPoint tunnel = ProxyTunnelEndPoint.Create(info);
            // Start runs before returning, so the port already accepts connections when callers
            // use it.
            tunnel.Start();
            return tunnel;
        }

        /// <summary>
        /// Answers each connection with what it sent, upper-cased, once the sender has finished.
        /// </summary>
        private static TcpListener StartEcho()
        {
            // Port 0 lets the system choose a free port, which callers read back from
            // LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // A background thread does not keep the test process alive once the tests finish.
            new Thread(() =>
            {
                // Stopping the listener makes AcceptTcpClient throw SocketException, which ends
                // the loop quietly.
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            // ReadToEnd returns only when the sender shuts down its sending side,
                            // so each request is answered whole.
                            string text = new StreamReader(client.GetStream(), Encoding.ASCII).ReadToEnd();
                            byte[] answer = Encoding.ASCII.GetBytes(text.ToUpperInvariant());
                            client.GetStream().Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static string Exchange(int iPort, string text)
        {
            using (TcpClient client = new TcpClient("localhost", iPort))
            {
                // The read times out after 10 seconds instead of hanging on a tunnel that never
                // answers; the timeout surfaces as IOException.
                client.ReceiveTimeout = 10000;
                byte[] data = Encoding.ASCII.GetBytes(text);
                client.GetStream().Write(data, 0, data.Length);
                // Shutting down the send side marks the end of the request, which lets the echo
                // server's ReadToEnd finish.
                client.Client.Shutdown(SocketShutdown.Send);
                try
                {
                    return new StreamReader(client.GetStream(), Encoding.ASCII).ReadToEnd();
                }
                catch (IOException)
                {
                    // A reset or timed-out connection counts as an empty reply, which the password
                    // tests expect.
                    return "";
                }
            }
        }
    }
}
