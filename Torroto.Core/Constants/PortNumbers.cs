namespace Torroto.Core.Constants
{
    public static class PortNumbers
    {
        /// <summary>
        /// The port the client and server management services listen on unless set otherwise.
        /// </summary>
        public const int DefaultManagementPort = 8320;

        /// <summary>
        /// First local port tried for a management tunnel.
        /// </summary>
        public const int ServerManagerOutgoingBasePort = 8400;

        /// <summary>
        /// First local port tried for a restore browse tunnel.
        /// </summary>
        public const int ArrayControlBasePort = 8500;
    }
}
