using System.Net;

namespace Torroto.Core.Network.Proxy
{
    /// <summary>
    /// How a tunnel end point is set up. The relay uses DestinationEndPoint, Port, Position and,
    /// when Encrypt is set with a Password, encrypts between the two ends with the 256-bit
    /// DefaultAESEncryptor; the other values describe the connection for the caller.
    /// </summary>
    public class ProxyStartInfo
    {
        public IPEndPoint DestinationEndPoint { get; set; }

        /// <summary>
        /// The local port to listen on; 0 picks any free port.
        /// </summary>
        public int Port { get; set; }

        public ProxyTunnelEndPoint.TunnelPositionEnum Position { get; set; }

        public bool Encrypt { get; set; }

        public string Password { get; set; }

        public int KeySize { get; set; }

        public bool SSL { get; set; }

        public bool Compress { get; set; }

        public string ServiceName { get; set; }

        public string ServiceParams { get; set; }

        public string CustomerID { get; set; }
    }
}
