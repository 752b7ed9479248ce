/*
 * Manages one connected server. The constructor pulls a ServerConfiguration from the service,
 * binds it as the window's DataContext and copies it into OriginalConfig as the last-saved
 * baseline. A timer compares the two twice a second and sets HighlightSaveButton when they differ.
 * A successful save replaces the baseline, so the highlight clears on the next tick. Menu handlers
 * swap user controls into the "ContentMain" region: the array list, network and cloud controls are
 * built once and reused, while the others are created fresh on each visit. Closing the window
 * stops proxy tunnel endpoints and ends the whole process.
 */
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using Torroto.Core.Backup;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;
using Torroto.Core.ManagementServices.Server;
using Torroto.Core.Services;
using Torroto.UI.ManagementStudio.UserControls;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Interaction logic for ServerWindow.xaml
    /// </summary>
    public partial class ServerWindow
    {
        // Fields
        public static readonly System.Windows.DependencyProperty SelectedArrayProperty = System.Windows.DependencyProperty.Register(
            "SelectedArray", typeof(BackupArrayConfiguration), typeof(ServerWindow),
            new System.Windows.UIPropertyMetadata(new BackupArrayConfiguration()));

        /// <summary>
        /// The default metadata holds a single ServerConfiguration instance; the constructor
        /// replaces it with the service's configuration before setting DataContext.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ServerConfigProperty = System.Windows.DependencyProperty.Register(
            "ServerConfig", typeof (ServerConfiguration), typeof (ServerWindow),
            new System.Windows.UIPropertyMetadata(new ServerConfiguration()));

        /// <summary>
        /// Signals unsaved changes to the view; only the constructor and OnTimer write it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HighlightSaveButtonProperty = System.Windows.DependencyProperty.Register(
            "HighlightSaveButton", typeof (bool), typeof (ServerWindow), new System.Windows.UIPropertyMetadata(false));

        /// <summary>
        /// Baseline for dirty checking, taken with Copy() at construction and again after each
        /// successful save.
        /// </summary>
        internal ServerConfiguration OriginalConfig;
        /// <summary>
        /// Service used to load and save the configuration, read server properties and apply cloud
        /// settings; it is assigned once, in the constructor.
        /// </summary>
        internal IServerManagementService ServerService;
        /// <summary>
        /// Used only to build the window title.
        /// </summary>
        internal string ServerName;

        /// <summary>
        /// Replaced by a new BackupArray each time NavigateForEditArray runs; Refresh rebinds
        /// whichever instance is current.
        /// </summary>
        private BackupArray editArrayTab;
        private ServerNetwork serverNetworkTab;
        /// <summary>
        /// Built once in InitializeTabs and reused each time the Arrays menu is chosen.
        /// </summary>
        private ArrayList arrayListTab;
        private ClientCloud cloudTab;
        /// <summary>
        /// Calls OnTimer on a thread-pool thread, which is why OnTimer marshals its work to the
        /// Dispatcher.
        /// </summary>
        private Timer timer;

        // Properties
        public BackupArrayConfiguration SelectedArray
        {
            get { return (BackupArrayConfiguration)GetValue(SelectedArrayProperty); }
            set { SetValue(SelectedArrayProperty, value); }
        }

        public ServerConfiguration ServerConfig
        {
            get { return (ServerConfiguration)GetValue(ServerConfigProperty); }
            set { SetValue(ServerConfigProperty, value); }
        }

        public bool HighlightSaveButton
        {
            get { return (bool)GetValue(HighlightSaveButtonProperty); }
            set { SetValue(HighlightSaveButtonProperty, value); }
        }

        // Methods
        public ServerWindow(IServerManagementService serverService, string sServerName)
        {
            InitializeComponent();

            ServerName = sServerName;
            ServerService = serverService;
            // Needs ServerService to be assigned on the line above. The returned object becomes
            // both the bound DataContext and the object the save button sends back.
            ServerConfig = ServerService.GetServerConfiguration();
            HighlightSaveButton = false;
            DataContext = ServerConfig;
            // The Arrays menu is highlighted to match the array list that InitializeTabs shows
            // first.
            SetHighlightedMenu(btnArrays);

            // Tabs are created after DataContext is set, with this window as their owner.
            InitializeTabs();

            // Clone the configuration, so that we can track its "dirtiness"
            OriginalConfig = ServerConfig.Copy();

            // Set the timer
            const int dueTimeInMilliseconds = 2000;
            const int pollIntervalInMilliseconds = 500;
            // The first comparison runs 2000 ms after construction and then every 500 ms.
            // OriginalConfig is assigned before this line, so the first tick already has a
            // baseline.
            timer = new Timer(OnTimer, null, dueTimeInMilliseconds, pollIntervalInMilliseconds);

            // Fills ServiceVersion and the window title from the properties the server reports.
            UpdateServerProperties();
        }
        
        /// <summary>
        /// Shows the arrayListTab instance built in InitializeTabs instead of creating a new one.
        /// </summary>
        private void btnArrays_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetHighlightedMenu((TorrotoMenuButton) sender);
            arrayListTab.SetAsContent(this, "ContentMain");
        }

        private void btnSaveConfig_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The status text and wait cursor are set before the save call. The cursor is reset at
            // the end whether the save succeeds, reports errors or throws.
            SetStatus("Saving...");
            SetCursor(Cursors.Wait);
            Dispatcher.Invoke(new System.Action(() =>
                {
                    try
                    {
                        bool isErrors;
                        string serviceErrorDescription;
                        // The service reports save problems through isErrors and
                        // serviceErrorDescription; exceptions are handled by the catch below.
                        ServerService.SaveServerConfiguration(ServerConfig, out isErrors, out serviceErrorDescription);

                        if (isErrors)
                        {
                            UiHelper.ShowError(this, serviceErrorDescription);
                            SetStatusError(serviceErrorDescription);
                        }
                        else
                        {
                            SetStatus("Configuration saved at {0}", System.DateTime.Now.ToShortTimeString());
                            // The baseline is reset only on success, so the save button stays
                            // highlighted after a rejected or failed save.
                            OriginalConfig = ServerConfig.Copy();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Unexpected failures go to the shared handler, the status bar shows a
                        // generic message and OriginalConfig is left unchanged.
                        ExceptionHandler.HandleException(ex, false);
                        SetStatusError("Error attempting to save!");
                    }

                    SetCursor(Cursors.Arrow);
                }));
        }

        private void btnSystemLog_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetHighlightedMenu((TorrotoMenuButton)sender);
            NavigateToSystemLog();
        }

        /// <summary>
        /// NavigateForNetwork does not highlight a menu button itself, so the handler does it
        /// first.
        /// </summary>
        private void btnNetwork_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetHighlightedMenu((TorrotoMenuButton)sender);
            NavigateForNetwork();
        }

        private void btnNotification_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // NavigateToNotifications highlights its own menu button, as do
            // NavigateToServerSupport, NavigateToMyTorroto and NavigateToArraySelector below.
            NavigateToNotifications();
        }

        private void btnSupport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NavigateToServerSupport();
        }

        private void btnMyTorroto_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NavigateToMyTorroto();
        }

        private void btnArraySelector_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NavigateToArraySelector();
        }

        private void btnCloud_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NavigateForCloud();
        }

        /// <summary>
        /// Builds the reusable tab controls. The editArrayTab created here is replaced on the first
        /// call to NavigateForEditArray.
        /// </summary>
        private void InitializeTabs()
        {
            editArrayTab = new BackupArray(this);
            serverNetworkTab = new ServerNetwork(this);
            arrayListTab = new ArrayList(this);
            cloudTab = new ClientCloud(this);

            arrayListTab.SetAsContent(this, "ContentMain");
        }

        /// <summary>
        /// Adds a new array with the given name and folders to ServerConfig.Arrays, which makes the
        /// configuration differ from OriginalConfig until it is saved, then opens the array for
        /// editing by its ID.
        /// </summary>
        internal void NavigateForCreateArray(
            string sArrayName, FolderConfiguration arrayFolder, FolderConfiguration arrayInformationFolder,
            bool bKeepArrayDBInProgramData)
        {
            SetHighlightedMenu(btnArrays);

            BackupArrayConfiguration barcNew = new BackupArrayConfiguration();
            barcNew.Name = sArrayName;
            barcNew.ArrayFolder = arrayFolder;
            barcNew.ArrayInformationFolder = arrayInformationFolder;
            barcNew.KeepArrayDBInProgramData = bKeepArrayDBInProgramData;
            ServerConfig.Arrays.Add(barcNew);

            // Depends on barcNew.ID matching exactly one array in ServerConfig.Arrays, because
            // NavigateForEditArray finds it with Single.
            NavigateForEditArray(barcNew.ID);
        }

        internal void NavigateForEditArray(string sArrayID)
        {
            // Single throws InvalidOperationException when no array, or more than one array, has
            // this ID.
            SelectedArray = ServerConfig.Arrays.Single(array => array.ID == sArrayID);

            // A new BackupArray control is built on each call, so it binds to the chosen array
            // from scratch.
            editArrayTab = new BackupArray(this);
            editArrayTab.DataContext = SelectedArray;
            editArrayTab.SetAsContent(this, "ContentMain");
        }

        internal void NavigateForNetwork()
        {
            serverNetworkTab.SetAsContent(this, "ContentMain");
        }

        internal void NavigateForCloud()
        {
            cloudTab.SetAsContent(this, "ContentMain");
        }

        internal void NavigateToSystemLog()
        {
            // A new SystemLog control is built on each visit and given the service directly.
            SystemLog systemLog = new SystemLog(this, ServerService);
            SetHighlightedMenu(btnSystemLog);
            systemLog.SetAsContent(this, "ContentMain");
        }

        /// <summary>
        /// Clearing DataContext and setting it again makes every binding on the edit tab re-read
        /// SelectedArray.
        /// </summary>
        internal void Refresh()
        {
            editArrayTab.DataContext = null;
            editArrayTab.DataContext = SelectedArray;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the comparison and the dependency property write are
        /// marshalled to the UI thread with Dispatcher.Invoke, which blocks the timer thread until
        /// they finish.
        /// </summary>
        private void OnTimer(object o)
        {
            // We need to update our UI
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    // See if we are dirty
                    if (XmlService.ObjectsEqual(OriginalConfig, ServerConfig) == false)
                    {
                        // The flag is written on every tick. Any difference
                        // XmlService.ObjectsEqual finds between the baseline and the live
                        // configuration counts as unsaved edits.
                        HighlightSaveButton = true;
                    }
                    else
                    {
                        HighlightSaveButton = false;
                    }
                }));
        }

        internal void UpdateServerProperties()
        {
            // One service call supplies both the version and the title values.
            ServerProperties properties = ServerService.GetServerProperties();
            
            // Set properties
            this.ServiceVersion = new System.Version(properties.Version);
            // The System.Version constructor above throws if properties.Version is not a parsable
            // version string. For example, Version "2.1.0", suffix "b" and server name "backup01"
            // give "Server Manager - Connected to: backup01 (v2.1.0b)".
            this.Title = string.Format("{0} - Connected to: {1} (v{2}{3})", "Server Manager", ServerName, properties.Version,
                                       properties.VersionSuffix);
        }

        internal void NavigateToNotifications()
        {
            // A new Notifications control is built on each visit over
            // ServerConfig.NotificationConfig.
            Notifications  tabNotifications = new Notifications(this, ServerConfig.NotificationConfig);
            SetHighlightedMenu(btnNotification);
            tabNotifications.SetAsContent(this, "ContentMain");
        }

        private void NavigateToServerSupport()
        {
            ServerSupport tabSupport = new ServerSupport(this);
            SetHighlightedMenu(btnSupport);
            tabSupport.SetAsContent(this, "ContentMain");
        }

        private void NavigateToMyTorroto()
        {
            // A new MyTorrotoSettings control is built on each visit over
            // ServerConfig.MyTorrotoConfig.
            MyTorrotoSettings tabMyTorroto = new MyTorrotoSettings(this, ServerConfig.MyTorrotoConfig, false);
            SetHighlightedMenu(btnMyTorroto);
            tabMyTorroto.SetAsContent(this, "ContentMain");
        }

        private void NavigateToArraySelector()
        {
            ArraySelector tabArraySelector = new ArraySelector(this);
            SetHighlightedMenu( btnArraySelector);
            tabArraySelector.SetAsContent(this, "ContentMain");
        }

        internal void SetCannotConnectToServiceError()
        {
            // Shows a fixed message telling the user to reconnect.
            SetError("The connection to the service was lost and could not be re-established. \nTry closing and reconnecting to the service.");
        }

        /// <summary>
        /// Reads live keyboard state instead of e.Key, so only the left Ctrl and left Shift keys
        /// count, and the button stays visible once shown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Activate my torroto if we pressed Ctrl+Shift+W
            if (Keyboard.IsKeyDown(Key.W) && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                btnMyTorroto.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Stores the credentials in ServerConfig.CloudConfig, so they join the configuration that
        /// the dirty check compares and the next save sends. The context is then rebound so the new
        /// values appear, the settings are applied through the service and the server properties
        /// are reloaded.
        /// </summary>
        internal ApplyCloudSettingsOutput ConnectToCloud(System.Windows.Window window, string sAccessKeyID,
                                                         string sAccessKeySecret)
        {
            // Set the necessary properties first
            ServerConfig.CloudConfig.AccessKeyID = sAccessKeyID;
            ServerConfig.CloudConfig.AccessKeySecret = sAccessKeySecret;

            // Refresh context to set all bindings
            RefreshContext();

            // Ok, try to connect
            ApplyCloudSettingsOutput output = ServerService.ApplyCloudSettings(ServerConfig.CloudConfig);

            // Update properties for server window
            UpdateServerProperties();

            // The service result is returned unchanged; by this point the window title already
            // reflects what the server reports after the change.
            return output;
        }

        /// <summary>
        /// Clearing DataContext first forces WPF to rebind. Assigning the same ServerConfig
        /// reference again would not refresh the bindings.
        /// </summary>
        internal void RefreshContext()
        {
            DataContext = null;
            DataContext = ServerConfig;
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Base handling runs first, then the tunnel endpoints are stopped, the application is
            // shut down and the process is killed, so closing this window ends the program.
            base.OnClosed(e);

            // Kill any and all tunnel endpoints
            Core.Network.Proxy.ProxyTunnelEndPoint.StopAll();

            // Kill the application
            System.Windows.Application.Current.Shutdown();

            // Just to make sure nothing is hanging around
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
}
