/*
 * Runs the connection dialog, which either opens a management window straight from a launch file
 * or connects to a client or server host using the server, port and password typed in. For a
 * typed-in connection, Connect copies the control values into fields. A Begin method then sets
 * IsConnecting, clears ConnectFailed and hands a work method and an End callback to RunAction. The
 * work method replaces the proxy, tests it and saves history on success, and always writes
 * ConnectFailed through SetUiProperty. The End callback reads that flag on the dispatcher and
 * either opens the main window and closes this dialog, or resets IsConnecting so the user can
 * retry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Net.Sockets;
using System.ServiceModel;

using Torroto.Core.Exceptions;
using Torroto.Core;
using Torroto.Core.Constants;
using Torroto.Core.ManagementServices;
using System.Windows.Input;
using Torroto.UI.ManagementStudio.Proxies;
using Torroto.Cloud.Common.Models;
using Torroto.Core.Services;
using Torroto.Cloud.Common;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Interaction logic for ConnectWindow.xaml
    /// </summary>
    public partial class ConnectWindow : TorrotoBaseWindow
    {
        /// <summary>
        /// Must be set before the dialog is constructed. When it is not blank, the constructor
        /// skips the form, connects in cloud mode from this file and then deletes it.
        /// </summary>
        public static string LaunchFile = string.Empty;

        /// <summary>
        /// The values 0 and 1 are compared against cmbConnectType.SelectedIndex, so the order of
        /// the combo items must match this enum.
        /// </summary>
        private enum ConnectTypeEnum
        {
            Client,
            Server
        }

        /// <summary>
        /// Filled by LoadConnectionHistory. It stays unassigned if loading throws.
        /// </summary>
        ConnectHistory connectHistory;
        /// <summary>
        /// These three are copies of the control values taken in Connect, or set from the package
        /// in cloud mode. The work methods and the End callbacks read these fields and not the
        /// controls.
        /// </summary>
        string sPassword;
        string sPort;
        string sServerName;

        #region Propeties

        /// <summary>
        /// Cleared by each Begin method, written by the work method in its finally block, and read
        /// by the End callback to choose between opening the main window and re-enabling the
        /// dialog.
        /// </summary>
        public static readonly DependencyProperty ConnectFailedProperty = DependencyProperty.Register("ConnectFailed", typeof(Boolean), typeof(ConnectWindow), new UIPropertyMetadata(false));
        public bool ConnectFailed
        {
            get { return (bool)GetValue(ConnectFailedProperty); }
            set { SetValue(ConnectFailedProperty, value); }
        }
        /// <summary>
        /// True from Begin* until the attempt ends; Connect starts nothing while it is set. A
        /// successful attempt clears it before opening the main window, so a window that fails to
        /// open leaves the dialog able to connect again.
        /// </summary>
        public static readonly DependencyProperty IsConnectingProperty = DependencyProperty.Register("IsConnecting", typeof(Boolean), typeof(ConnectWindow), new UIPropertyMetadata(false));
        public bool IsConnecting
        {
            get { return (bool)GetValue(IsConnectingProperty); }
            set { SetValue(IsConnectingProperty, value); }
        }

        #endregion

        #region Creation/Initialization

        /// <summary>
        /// DataContext is set before InitializeComponent so that bindings to ConnectFailed and
        /// IsConnecting resolve against this window as soon as the XAML loads.
        /// </summary>
        public ConnectWindow()
        {
            try
            {
                DataContext = this;
                InitializeComponent();

                //check if file given at launch
                if (!String.IsNullOrWhiteSpace(LaunchFile))
                {
                    //connect in cloud mode
                    ConnectInCloudMode();
                    //delete file
                    FileService.DeleteFile(LaunchFile);
                }
                else
                {
                    //set default port
                    txtPort.Text = PortNumbers.DefaultManagementPort.ToString();

                    // This must come before SetConnectHistoryItem, because it assigns
                    // connectHistory and fills the server text that the lookup reads. A matching
                    // history entry then overwrites the default port set above.
                    LoadConnectionHistory();

                    //set last connection settings
                    SetConnectHistoryItem();
                }
            }
            catch (Exception x)
            {
                // Any failure here is logged and reported, and the dialog still opens, possibly
                // with an empty form.
                ExceptionHandler.HandleException(x);
                UiHelper.ShowError(this, "An error occurred when attempting to open the Torroto Connection dialog.  Check the event viewer for details");
            }
        }

        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            Connect();
        }

        /// <summary>
        /// The check ignores case. A file named "MyEditClient.xml" becomes "myeditclient.xml",
        /// which contains "editclient", so it opens a client. Any other name opens a server.
        /// </summary>
        private void ConnectInCloudMode()
        {
            //check if client or server
            if (LaunchFile.ToLower().Contains("editclient"))
            {
                ConnectClientInCloudMode();
            }
            else
            {
                ConnectServerInCloudMode();
            }
        }

        /// <summary>
        /// Unlike a typed-in connection, this path runs synchronously, makes no TestConnection call
        /// and saves no history. It deserializes the package, wraps it in a proxy and opens the
        /// window at once.
        /// </summary>
        private void ConnectClientInCloudMode()
        {
            //get config from file
            string xml = FileService.ReadTextFile(LaunchFile);

            //deserialize
            ClientConfigurationEditPackage config = XmlService.ObjectFromXml<ClientConfigurationEditPackage>(xml);

            //get server name
            sServerName = config.ClientName;

            //connect via proxy
            ClientCloudProxy proxy = new ClientCloudProxy(config);

            //launch window
            ClientWindow window = new ClientWindow(proxy, sServerName);
            // Gives the proxy a back-reference to the window it serves, the same pairing that
            // EndClientConnect sets up for a typed-in connection.
            proxy.clientWindow = window;
            window.Show();

            //close the original window
            this.Close();
        }

        /// <summary>
        /// Mirrors the client path, but takes the window title from ServerName and pairs the proxy
        /// with a ServerWindow.
        /// </summary>
        private void ConnectServerInCloudMode()
        {
            //get config fro file
            string xml = FileService.ReadTextFile(LaunchFile);

            //deserialize
            ServerConfigurationEditPackage config = XmlService.ObjectFromXml<ServerConfigurationEditPackage>(xml);

            sServerName = config.ServerName;

            //create new server cloud proxy with the given package
            ServerCloudProxy proxy = new ServerCloudProxy(config);

            //launch window
            ServerWindow window = new ServerWindow(proxy, sServerName);
            proxy.serverWindow = window;
            window.Show();

            //close the original window
            this.Close();
        }

        #region Connection

        /// <summary>
        /// Inputs are taken from the controls here, before RunAction starts the work. A
        /// connect-type index other than 0 or 1, such as -1, starts nothing, and neither does a
        /// call while an attempt is still running.
        /// </summary>
        private void Connect()
        {
            // Blocks repeat requests, for example holding Return, until the current attempt's End
            // callback clears the flag.
            if (IsConnecting)
                return;

            sPassword = txtPassword.Password;
            sPort = txtPort.Text;
            sServerName = SelectedServer();

            // An index of 0 selects a client and 1 selects a server.
            if (cmbConnectType.SelectedIndex == (int)ConnectTypeEnum.Client)
            {
                BeginConnectClient();
            }
            else if (cmbConnectType.SelectedIndex == (int)ConnectTypeEnum.Server)
            {
                BeginConnectServer();
            }
        }


        /// <summary>
        /// Kept between attempts. Each new attempt disposes the old proxy first, and a successful
        /// one hands this proxy to the ClientWindow.
        /// </summary>
        internal ClientServiceProxy clientService;

        /// <summary>
        /// Starts the process to connect to a Client
        /// </summary>
        private void BeginConnectClient()
        {
            IsConnecting = true;
            ConnectFailed = false;

            // ConnectClient does the work, and EndClientConnect runs once it is finished.
            RunAction(ConnectClient, EndClientConnect);
        }

        /// <summary>
        /// Called after the Client connection process is complete
        /// </summary>
        private void EndClientConnect()
        {
            // Runs on the dispatcher because it reads dependency properties and creates windows.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!ConnectFailed)
                {
                    IsConnecting = false;
                    //Open Client Window
                    var window = new ClientWindow(clientService, sServerName);
                    // The same window is stored in both properties of the proxy.
                    clientService.AppWindow = clientService.clientWindow = window;

                    window.Show();
                    this.Close();
                }
                else
                {
                    // On failure the dialog stays open, and clearing the flag lets Connect start
                    // another attempt.
                    SetUiProperty("IsConnecting", false);
                }
            }));
        }

        /// <summary>
        /// Connects to a Client Host
        /// </summary>
        private void ConnectClient()
        {
            // Starts as success. It becomes true when the test returns false or anything throws,
            // and the finally block publishes it for EndClientConnect.
            Boolean bFailed = false;

            // The old proxy is disposed before the field is replaced, so a repeat attempt does not
            // leave the earlier connection open.
            if (clientService != null)
            {
                clientService.Dispose();
            }

            try
            {
                clientService = new ClientServiceProxy(sServerName, sPort, sPassword);

                // A false result counts as a failure without showing a message. Only an exception
                // produces the error dialog.
                if (!clientService.TestConnection())
                {
                    bFailed = true;
                    clientService.Dispose();
                    clientService = null;
                }
                else
                {
                    //Save this connection info
                    SaveConnectionHistory();
                }
            }
            catch (Exception x)
            {
                // The message has the form "Connect failed: {exception type} - {message}", with
                // this dialog as owner.
                UiHelper.ShowError(this, String.Format("Connect failed: {0} - {1}",
                                x.GetType(),
                                x.Message));

                if (clientService != null)
                {
                    clientService.Dispose();
                    clientService = null;
                }
                bFailed = true;
            }
            finally
            {
                // Runs on both the test-failure path and the exception path, so the End callback
                // always sees the outcome of this attempt.
                SetUiProperty("ConnectFailed", bFailed);
            }
        }

        /// <summary>
        /// Has the same lifecycle as clientService: it is disposed at the start of each attempt and
        /// handed to the ServerWindow on success.
        /// </summary>
        internal ServerServiceProxy serverService;

        private void BeginConnectServer()
        {
            IsConnecting = true;
            ConnectFailed = false;

            // ConnectServer does the work, and EndConnectServer runs once it is finished.
            RunAction(ConnectServer, EndConnectServer);
        }

        /// <summary>
        /// Called after the Server connection process is complete
        /// </summary>
        private void EndConnectServer()
        {
            // Runs on the dispatcher, like EndClientConnect.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!ConnectFailed)
                {
                    IsConnecting = false;
                    ServerWindow window = new ServerWindow(serverService, sServerName);
                    // Only AppWindow is set here. The server proxy gets no second window
                    // reference, unlike the client path.
                    serverService.AppWindow = window;
                    window.Show();
                    this.Close();
                }
                else
                {
                    SetUiProperty("IsConnecting", false);
                }
            }));
        }

        /// <summary>
        /// Follows the same steps as ConnectClient: dispose the old proxy, create and test a new
        /// one, save history on success and always publish the flag.
        /// </summary>
        void ConnectServer()
        {
            if (serverService != null)
            {
                serverService.Dispose();
            }


            Boolean bFailed = false;

            try
            {
                serverService = new ServerServiceProxy(sServerName, sPort, sPassword);

                if (!serverService.TestConnection())
                {
                    bFailed = true;
                    serverService.Dispose();
                    serverService = null;
                }
                else
                {
                    //Save this connection info
                    SaveConnectionHistory();
                }
            }
            catch (Exception x)
            {
                // The error box is shown with no owner window here.
                UiHelper.ShowError(null, String.Format("Connect failed: {0} - {1}",
                                x.GetType(),
                                x.Message));
                if (serverService != null)
                {
                    serverService.Dispose();
                    serverService = null;
                }
                bFailed = true;
            }
            finally
            {
                // Publishes the outcome for EndConnectServer whether the attempt succeeded, failed
                // the test or threw.
                SetUiProperty("ConnectFailed", bFailed);
            }
        }
        #endregion
        #endregion

        #region Connection History
        /// <summary>
        /// Sets the port and password to the most recent
        /// used for the given server name
        /// </summary>
        private void SetConnectHistoryItem()
        {
            // Looks up the trimmed server text. If there is no entry for that name, the port,
            // password and checkbox keep their current values.
            ConnectHistoryItem chi = connectHistory.GetConnectItem(SelectedServer());
            if (chi != null)
            {
                cmbServer.SelectedValue = chi.ServerName;
                txtPort.Text = chi.Port.ToString();
                txtPassword.Password = chi.Password;
                // The save-password box is ticked exactly when a non-blank password was stored, so
                // saving again keeps the password.
                if (!String.IsNullOrWhiteSpace(txtPassword.Password))
                {
                    chkSavePassword.IsChecked = true;
                }
                else
                {
                    chkSavePassword.IsChecked = false;
                }
            }
        }


        /// <summary>
        /// Saves the connection data for the current members
        /// </summary>
        private void SaveConnectionHistory()
        {
            // Stays empty unless the box is ticked. A null or false IsChecked saves the entry with
            // no password.
            string sPasswordToSave = String.Empty;

            // Runs on the dispatcher because the controls are read here, from inside the connect
            // work.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (chkSavePassword.IsChecked != null)
                    {
                        if ((bool)chkSavePassword.IsChecked)
                        {
                            sPasswordToSave = txtPassword.Password;
                        }
                    }
                    // The port is stored as the raw text. Any exception is swallowed, so a failure
                    // to save history never turns a good connection into a failure.
                    connectHistory.Add(SelectedServer(), sPasswordToSave, txtPort.Text);
                }
                catch { }
            }));
        }

        /// <summary>
        /// Adds every stored server name in the order kept, then shows the first one. When the
        /// history is empty, "localhost" is offered instead. If loading throws, the combo is left
        /// as it is.
        /// </summary>
        private void LoadConnectionHistory()
        {
            try
            {
                connectHistory = ConnectHistory.Load();

                if (connectHistory.ConnectionHistory.Count > 0)
                {
                    connectHistory.ConnectionHistory.ForEach(hist =>
                    {
                        cmbServer.Items.Add(hist.ServerName);
                    });
                    cmbServer.Text = connectHistory.ConnectionHistory[0].ServerName;
                }
                else
                {
                    cmbServer.Items.Add("localhost");
                    cmbServer.Text = "localhost";
                }
            }
            catch { }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The selected item is copied into Text first, because SelectedServer, and so the history
        /// lookup, reads Text rather than SelectedItem.
        /// </summary>
        private void cmbServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbServer.SelectedItem != null)
            {
                cmbServer.Text = (string)cmbServer.SelectedItem;

                SetConnectHistoryItem();
            }
        }

        private void cmbConnectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }



        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        private void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Pressing Return starts a connection, the same as clicking the button. The IsConnecting
        /// guard in Connect makes repeat key events harmless.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Return) ||
                Keyboard.IsKeyDown(Key.Return))
            {
                Connect();
            }
        }
        #endregion


        #region Helpers

        /// <summary>
        /// Returns the combo text with surrounding spaces removed, so "  host1 " becomes "host1".
        /// If reading it throws, an empty string is returned.
        /// </summary>
        private String SelectedServer()
        {
            try
            {
                return cmbServer.Text.Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// An index of 1 maps to Server. Every other index, including -1 for no selection, maps to
        /// Client.
        /// </summary>
        private ConnectTypeEnum SelectedConnectionType()
        {
            try
            {
                switch (cmbConnectType.SelectedIndex)
                {
                    case (int)ConnectTypeEnum.Server:
                        return ConnectTypeEnum.Server;
                    default:
                        return ConnectTypeEnum.Client;
                }
            }
            catch
            {
                return ConnectTypeEnum.Client;
            }
        }

        #endregion

        
    }
}
