/*
 * A generic base for WCF clients of a management service reached through a local tunnel: it starts
 * a tunnel endpoint towards the remote address, then opens a net.tcp channel to localhost on the
 * tunnel's port. While connected, a timer calls TestConnection every two minutes. CheckConnected
 * rebuilds the tunnel and channel when the channel is neither open nor opening, retrying for up to
 * five seconds. After Dispose or a failed reconnect, bDisconnect stays set and CheckConnected
 * returns false without retrying.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Torroto.Core.Constants;
using Torroto.Core.ManagementServices;
using Torroto.Core.Network.Proxy;
using Torroto.Core.Exceptions;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
  public class ProxyBase<T>  : IManagementServiceBase, IDisposable
    where T :  IManagementServiceBase
  {
    private const int iConnectAttemptTimeout = 5000;
    private string sAddress;    
    private string sPassword;
    private int iPort;
    protected T service = default(T);
    private IClientChannel clientChannel;
    private bool bConnectionLost = false;
    private bool bDisconnect = false;
    internal string sServiceName = string.Empty;    
    private Timer keepAliveTimer = null;
    internal TorrotoAppWindow AppWindow = null;
    /// <summary>
    /// Keep-alive interval in milliseconds, used as both the first delay and the period.
    /// </summary>
    private int iKeepAlivePeriod = 120000;
    private ProxyTunnelEndPoint proxy;

    internal ProxyBase(string sServiceName, string sAddress, string sPort, string sPassword)
    {
      this.sAddress = sAddress;     
      this.sPassword = sPassword;
      this.sServiceName = sServiceName;

      try
      {
        // A non-numeric or out-of-range port falls back to the default management port.
        iPort = Convert.ToInt32(sPort);
      }
      catch
      {
        iPort = PortNumbers.DefaultManagementPort;
      }

      // Created disabled so that SetConnection starts it only after a channel exists.
      keepAliveTimer = new Timer(new TimerCallback(OnKeepAlive), null, Timeout.Infinite, Timeout.Infinite);
      SetConnection(default(T));
    }

    private void SetConnection(T _service)
    {
      // A null service means build everything: reopen the tunnel, create a channel and start the
      // keep-alive. A supplied service is adopted as it is, and the tunnel and timer are left
      // alone.
      if (_service == null)
      {   
        OpenProxy();
        this.service = Connect(this.proxy);
        if (this.service != null)
        {
          clientChannel = service as IClientChannel;
          RunKeepAlive();
        }
      }
      else
      {
        clientChannel = _service as IClientChannel; 
        this.service = _service;
      }
    }

    internal static T Connect(ProxyTunnelEndPoint proxy)
    {
      T service = default(T);
      { 
        // Transport security is off on this localhost hop; OpenProxy asks the tunnel to encrypt
        // only when a password is set.
        NetTcpBinding netbinding = new NetTcpBinding(SecurityMode.None);        

        netbinding.MaxReceivedMessageSize = Int32.MaxValue;
        netbinding.ReceiveTimeout = new TimeSpan(0, 15, 0);
        netbinding.SendTimeout = new TimeSpan(0, 15, 0);
        netbinding.MaxBufferSize = Int32.MaxValue;
        netbinding.MaxBufferPoolSize = Int32.MaxValue;
        netbinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
        ChannelFactory<T> channelFactory = new ChannelFactory<T>(netbinding);

        // The channel is created but not opened; WCF opens it on the first call.
        service = channelFactory.CreateChannel(
          new EndpointAddress(string.Format("net.tcp://localhost:{0}", proxy.Port)));
        // The factory is released with its channel.
        ((ICommunicationObject)service).Closed += delegate { channelFactory.Abort(); };
      }
      return service;
    }

    protected bool CheckConnected()
    {
      bool bIsConnected = false;
      DateTime timeout = DateTimeService.CurrentTime.AddMilliseconds(iConnectAttemptTimeout);                  

      if (bDisconnect)
      {
        return false;
      }

      // Opening counts as connected, so a channel that is still starting is not torn down.
      if (clientChannel.State == CommunicationState.Opened ||
          clientChannel.State == CommunicationState.Opening)
      {
        bIsConnected = true;
        return true;
      }

      bIsConnected = false;

      do
      {
        try
        {
          // Aborting drops the faulted channel at once, and OpenProxy then replaces the tunnel.
          // Any exception in these steps, including from TestConnection, starts the loop again
          // until the five-second deadline passes.
          clientChannel.Abort();
          OpenProxy();
          service = Connect(this.proxy);          
          // Passing the new service takes SetConnection's adopt branch, so only clientChannel
          // changes here.
          SetConnection(service);
          bConnectionLost = !service.TestConnection();

          bIsConnected = true;
          // AppWindow must be assigned before a reconnect, since both outcomes report to it.
          AppWindow.ClearError();

          break;
        }
        catch
        {
        }
      }
      while (DateTimeService.CurrentTime <= timeout);

      if (!bIsConnected)
      {
        StopKeepAlive();
        this.bDisconnect = true;
        AppWindow.SetError("The connection to the service was lost and could not be re-established. \nTry closing and reconnecting to the service.");
      }
      else
      {
        RunKeepAlive();
      }

      return bIsConnected;
    }

    private void OpenProxy()
    {
      // Stops the previous tunnel first, so a reconnect does not leave two running.
      CloseProxy();

      ProxyStartInfo info = new ProxyStartInfo();            
      info.DestinationEndPoint = NetworkUtil.GetEndPoint(sAddress, iPort);
      info.ServiceName = this.sServiceName;
      info.Position = ProxyTunnelEndPoint.TunnelPositionEnum.ClientEndPoint;      
      info.CustomerID = string.Empty;
      info.Encrypt = !string.IsNullOrWhiteSpace(sPassword);
      info.KeySize = 256;
      info.Password = sPassword;
      // The local listening port is the first free one found from the outgoing base port; Connect
      // dials it on localhost.
      info.Port = NetworkUtil.GetFreePort(PortNumbers.ServerManagerOutgoingBasePort);    
      proxy = ProxyTunnelEndPoint.Create(info);
      proxy.Start();
    }

    private void CloseProxy()
    {
      if (proxy != null)
      {
        proxy.Stop();
      }
    }

    public void Dispose()
    {
      try
      {
        if (keepAliveTimer != null)
        {
          keepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
          keepAliveTimer.Dispose();
        }

        // Set before closing, so a later CheckConnected returns false instead of reconnecting.
        bDisconnect = true;
        if (clientChannel != null)
        {
          // Close and Dispose are tried separately, so a failure in one still lets the other run.
          try { clientChannel.Close(); }
          catch { }

          try
          { clientChannel.Dispose(); }
          catch { }
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler.HandleException(ex, false, "ProxyBase.Dispose", string.Empty);
      }

      // This runs outside the try, so the tunnel is stopped even if channel cleanup failed.
      this.CloseProxy();
    }

    private void RunKeepAlive()
    {
      keepAliveTimer.Change(iKeepAlivePeriod, iKeepAlivePeriod);
    }

    private void StopKeepAlive()
    {
      keepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private void OnKeepAlive(object o)
    {
      // Runs on a timer thread; the catch keeps exceptions from escaping the callback, and the
      // result is ignored.
      try
      {
        TestConnection();
      }
      catch
      {
      }
    }

    public bool TestConnection()
    {
      try
      {
        // Any failure, including a faulted channel, is logged and reported as false.
        return service.TestConnection();
      }
      catch (Exception ex)
      {
        ExceptionHandler.HandleException(ex, false);
        return false;
      }
    }
  }
}
