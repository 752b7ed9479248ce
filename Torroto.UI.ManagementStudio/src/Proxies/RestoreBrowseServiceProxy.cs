using System;
using Torroto.Core.ManagementServices;
using System.ServiceModel;
using Torroto.Core.Restore;
using Torroto.UI.ManagementStudio;
using Torroto.Core.Network.Proxy;
using Torroto.Core.Constants;
using Torroto.Core.Services;
using Torroto.Core.Exceptions;
using Torroto.Core.Backup;

namespace Torroto.UI.ManagementStudio.Proxies
{
    class RestoreBrowseServiceProxy : IRestoreBrowseService, IFileSystemBrowseService
    {
        private const string ServiceName = "RESTORE_BROWSE_SERVICE";

        #region Member Variables

        private Core.Backup.NetworkConfiguration networkConfig;
        private Torroto.Core.Backup.BackupDestination destination;
        private ProxyTunnelEndPoint proxy;
        private ProxyStartInfo startInfo;
        private IClientChannel clientChannel;
        private Torroto.Core.Restore.IRestoreBrowseService restoreBrowseService;
        private bool bProxyOpen;
        private ClientWindow clientWindow;
        #endregion

        #region Constructor

        internal RestoreBrowseServiceProxy(ClientConfiguration clientConfig, Torroto.Core.Backup.BackupDestination destination, ClientWindow clientWindow)
        {
            this.clientWindow = clientWindow;

            // The choice between global and per-destination settings is made once, here; OpenProxy
            // reads the chosen object's fields each time it runs.
            if (destination.UseGlobalNetworkSettings)
            {
                this.networkConfig = clientConfig.GlobalNetworkConfiguration;
            }
            else
            {
                this.networkConfig = destination.NetworkConfig;
            }

            this.destination = destination;
        }
        #endregion

        /// <summary>
        /// Stops any tunnel started earlier before building new start info, so each call leaves one
        /// running tunnel held in proxy.
        /// </summary>
        private void OpenProxy()
        {
            //allow the start info to be rebuilt if user changes config
            if (bProxyOpen)
            {
                proxy.Stop();
                proxy = null;
                bProxyOpen = false;
            }

            this.startInfo = new ProxyStartInfo();
            this.startInfo.ServiceName = ServiceName;

            this.startInfo.Compress = networkConfig.Compress;
            this.startInfo.DestinationEndPoint = NetworkUtil.GetEndPoint(networkConfig.Address, networkConfig.Port);
            // Any encryption type other than NotSpecified turns encryption on; only SSLAES also sets the
            // SSL flag.
            this.startInfo.Encrypt = networkConfig.EncryptionType != EncryptionTypeEnum.NotSpecified;
            this.startInfo.SSL = (networkConfig.EncryptionType == EncryptionTypeEnum.SSLAES);
            this.startInfo.Position = ProxyTunnelEndPoint.TunnelPositionEnum.ClientEndPoint;
            this.startInfo.KeySize = networkConfig.EncryptKeySize;
            this.startInfo.Password = networkConfig.EncryptPassword;
            // The array name is passed both as the service parameter and as the customer ID.
            this.startInfo.ServiceParams = destination.ArrayName;
            this.startInfo.CustomerID = destination.ArrayName;
            // The tunnel listens on a free local port found from ArrayControlBasePort; Connect
            // addresses the channel to proxy.Port, so this must run before the channel is created.
            this.startInfo.Port = NetworkUtil.GetFreePort(PortNumbers.ArrayControlBasePort);

            this.proxy = ProxyTunnelEndPoint.Create(startInfo);

            proxy.Start();

            bProxyOpen = true;
        }

        internal void Connect()
        {
            // The binding carries no security of its own because it only talks to the local
            // tunnel; compression and encryption come from the tunnel settings built in OpenProxy.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);

            // The old channel is aborted before its tunnel is stopped and replaced.
            if (clientChannel != null) clientChannel.Abort();

            OpenProxy();

            // Raises the NetTcp default 64 KB message limit so large browse results are not
            // rejected.
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            
            ChannelFactory<IRestoreBrowseService> factory = new ChannelFactory<IRestoreBrowseService>(binding);

            this.restoreBrowseService = factory.CreateChannel(new EndpointAddress(string.Format("net.tcp://127.0.0.1:{0}", proxy.Port)));
            // The factory is released with its channel.
            ((ICommunicationObject)this.restoreBrowseService).Closed += delegate { factory.Abort(); };

            // The same object is kept as IClientChannel so that CheckConnected can read its State.
            this.clientChannel = (IClientChannel)this.restoreBrowseService;
        }

        #region Private Methods
        /// <summary>
        /// Returns false only when Connect throws; the exception is shown here, and callers then
        /// set the cannot-connect error on the window.
        /// </summary>
        private bool CheckConnected()
        {
            bool bConnected = false;

            try
            {
                if (clientChannel != null)
                {
                    switch (clientChannel.State)
                    {
                        case CommunicationState.Opened:
                        case CommunicationState.Opening:
                            bConnected = true;
                            break;
                        // Any other state, such as Closed or Faulted, leads to a full reconnect
                        // with a new tunnel.
                        default:
                            Connect();
                            bConnected = true;
                            break;
                    }
                }
                else
                {
                    Connect();
                    bConnected = true;
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error connecting to the Torroto Restore Server.  Check the network and array setting.");
            }

            return bConnected;
        }
        #endregion

        #region IRestoreBrowseService Members

        /// <summary>
        /// Returns null when there is no connection and an empty BrowseInformation when the remote
        /// call throws, so callers must handle both.
        /// </summary>
        public BrowseInformation GetBrowseInformation(string sPath)
        {
            BrowseInformation browseInfo = null;

            try
            {
                if (CheckConnected())
                {
                    browseInfo = this.restoreBrowseService.GetBrowseInformation(sPath);
                }
                else
                {
                    clientWindow.SetCannotConnectToServiceError();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error browsing Restore Server");
                browseInfo = new BrowseInformation();
            }

            return browseInfo;
        }

        /// <summary>
        /// Answers locally with an empty result and never contacts the server.
        /// </summary>
        public BrowseInformation GetVolumeInformation()
        {
            return new BrowseInformation();
        }


        /// <summary>
        /// False means the password was rejected, no connection could be made or the call failed.
        /// </summary>
        public bool Authenticate(string sPassword)
        {
            bool bAuth = false;

            try
            {
                if (CheckConnected())
                {
                    bAuth = this.restoreBrowseService.Authenticate(sPassword);
                }
                else
                {
                    clientWindow.SetCannotConnectToServiceError();
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error authenticating with Restore Server");
                bAuth = false;
            }
            return bAuth;
        }

        /// <summary>
        /// Unlike CheckConnected, this counts only Opened as connected and never reconnects; if
        /// reading State throws, the result is false.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                bool bConnected = false;

                if (this.restoreBrowseService != null)
                {
                    try
                    {
                        bConnected = ((IClientChannel)(restoreBrowseService)).State == CommunicationState.Opened;
                    }
                    catch { }
                }
                return bConnected;
            }
        }

        #endregion
    }
}
