using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Torroto.Core.Network.Proxy
{
    public static class NetworkUtil
    {
        /// <summary>
        /// Resolves a host name or IP address text; an IPv4 address is preferred.
        /// </summary>
        public static IPEndPoint GetEndPoint(string sHost, int iPort)
        {
            IPAddress address;
            if (!IPAddress.TryParse(sHost, out address))
            {
                IPAddress[] addresses = Dns.GetHostAddresses(sHost);
                address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
            }
            return new IPEndPoint(address, iPort);
        }

        /// <summary>
        /// The first port at or above iBasePort that can be listened on at the loopback address.
        /// </summary>
        public static int GetFreePort(int iBasePort)
        {
            for (int iPort = iBasePort; iPort <= IPEndPoint.MaxPort; iPort++)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, iPort);
                try
                {
                    listener.Start();
                    listener.Stop();
                    return iPort;
                }
                catch (SocketException)
                {
                }
            }
            throw new InvalidOperationException(string.Format("No free port at or above {0}", iBasePort));
        }
    }
}
