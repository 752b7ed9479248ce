/*
 * A management window edits a backup client's configuration, fetched from an
 * IClientManagementService and held in the static ClientConfig, with a copy kept as a saved
 * baseline. Navigation methods build a page for each area and place it in ContentMain, and every
 * page works on that same ClientConfig object. A 500 ms timer compares the live config with the
 * baseline to highlight the Save button and opens the activation dialog when the client is not
 * activated, while a 2 s timer polls console messages. Saving, cloud activation and clearing
 * credentials push ClientConfig to the service and reset the baseline only on success.
 * UpdateClientProperties refreshes the license state, the window title and the error text, then
 * fetches the banner advert on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Torroto.Core.Backup;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;
using Torroto.Core.ManagementServices.Client;
using Torroto.Core.Services;
using Torroto.UI.ManagementStudio.ConsoleMessages;
using Torroto.UI.ManagementStudio.Dialogs;
using Torroto.UI.ManagementStudio.UserControls;
using Torroto.UI.ManagementStudio.Validation;

namespace Torroto.UI.ManagementStudio
{
	public partial class ClientWindow : TorrotoAppWindow
    {
		/// <summary>
		/// Base text for every title format built in UpdateClientProperties.
		/// </summary>
		private const string sWindowTitle = "Torroto Client";
		/// <summary>
		/// Baseline snapshot that is replaced by a Copy of ClientConfig after each successful save;
		/// OnTimer compares it with ClientConfig to set HighlightSaveButton. It is static, so every
		/// ClientWindow instance shares it.
		/// </summary>
		internal static ClientConfiguration OriginalConfig;
		/// <summary>
		/// Live configuration that bindings and the navigation pages edit in place; it is static,
		/// so each constructor call overwrites it for all instances.
		/// </summary>
		internal static ClientConfiguration ClientConfig;
		/// <summary>
		/// Task whose JobControl is shown; console control messages are matched against its ID. It
		/// stays null when the config has no tasks, until a task is created or edited.
		/// </summary>
		internal BackupTaskConfiguration SelectedTask;
        internal IClientManagementService ClientService;
        internal string ServerName { get; set; }
        /// <summary>
        /// Click URL of the last fetched advert; _PopulateDynamicBanner writes it on a pool thread
        /// and btnClientBanner_Click reads it.
        /// </summary>
        private string sAdLink = string.Empty;
		private Timer activateTimer;
		private ConsoleMessageClient consoleMessageClient;
		private bool activateResponse;
        private Timer timer = null;
		private ConsoleMessageWindow consoleMessageWindow;
		private Timer consoleMessageTimer;
		/// <summary>
		/// OnTimer opens the activation dialog only while this is null, and DoActivateDialog
		/// assigns it before showing the dialog.
		/// </summary>
		private ActivateDialog activationDlg;
        /// <summary>
        /// OnTimer sets this whenever ClientConfig differs from OriginalConfig, and OnClosing reads
        /// it to decide whether to ask about unsaved changes.
        /// </summary>
        public static readonly DependencyProperty HighlightSaveButtonProperty =
            DependencyProperty.Register("HighlightSaveButton", typeof(bool), typeof(ClientWindow),
            new UIPropertyMetadata(false));
        public bool HighlightSaveButton
        {
            get { return (bool)GetValue(HighlightSaveButtonProperty); }
            set { SetValue(HighlightSaveButtonProperty, value); }
        }

        public static readonly DependencyProperty ClientPropertiesProperty =
            DependencyProperty.Register("ClientProperties", typeof(ClientProperties), typeof(ClientWindow),
            new UIPropertyMetadata(null));
        public ClientProperties ClientProperties
        {
            get { return (ClientProperties)GetValue(ClientPropertiesProperty); }
            set { this.SetValue(ClientPropertiesProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the activation prompt stays off until UpdateClientProperties reads
        /// the real license state.
        /// </summary>
        public static readonly DependencyProperty IsActivatedProperty =
            DependencyProperty.Register("IsActivated", typeof(bool), typeof(ClientWindow),
            new UIPropertyMetadata(true));
        public bool IsActivated
        { 
            get { return (bool)GetValue(IsActivatedProperty); }
            set { SetValue(IsActivatedProperty, value); }
        }  
        
		public ClientWindow(IClientManagementService clientService, string sServerName)
        {
			this.InitializeComponent();

			this.ClientService = clientService;
			// The copy is taken before anything can edit ClientConfig, so the baseline matches the
			// initial state and Save starts unhighlighted.
			ClientConfig = clientService.GetClientConfiguration();
			OriginalConfig = ClientConfig.Copy();

			this.DataContext = ClientConfig;

			ServerName = sServerName;

			// This has to run before the check below because it sets ClientProperties; if the
			// service call throws, the exception is handled inside and ClientProperties can stay
			// null, which the null test covers.
			this.UpdateClientProperties();

            consoleMessageClient = new ConsoleMessageClient(ConsoleMessageDestination.ClientConsole, clientService);

			if (ClientConfig.Tasks.Count > 0)
			{
				this.SelectedTask = ClientConfig.Tasks[0];
			}

            // Fires on a thread-pool thread every 500 ms, starting after 500 ms; OnTimer marshals
            // its work to the dispatcher.
            this.timer = new Timer(this.OnTimer, null, 500, 500);
			// First poll after 100 ms, then every 2 s.
			this.consoleMessageTimer = new Timer(this.OnConsoleMessageTimer, null, 100, 2000);

			if (this.ClientProperties != null &&
				!this.ClientProperties.IsActivated)
			{
				// With IsActivated false, the next OnTimer tick opens the activation dialog.
				this.IsActivated = false;
			}

			this.NavigateToTaskList();
		}

		private void Activate(object o)
		{
			// An infinite period stops the timer, so activation runs once per timer start.
			this.activateTimer.Change(Timeout.Infinite, Timeout.Infinite);
			this.RunAction(this.BeginActivate, this.EndActivate);
		}

		private void BeginActivate()
		{
			try
			{
				this.activateResponse = true;
				if (this.activateResponse)
				{
					this.SetStatus("Activating... Please wait");
					this.ShowStatusProgress();
					this.SetCursor(Cursors.Wait);

                    this.ClientService.ActivateLicense(string.Empty);
				}
			}
			catch
			{
			}
		}

		private void EndActivate()
		{
			// The result is applied through the dispatcher because it updates dependency
			// properties, the status bar and message boxes, which belong to the UI thread.
			this.Dispatcher.Invoke(new Action(() =>
				{
					try
					{
						if (this.activateResponse)
						{
							this.UpdateClientProperties();

                            if (this.ClientProperties.IsActivated)
                            {
                                UiHelper.ShowMessage(this.clientWindow, "Activation complete.");
                                this.SetStatus("Activation complete.");
                            }
                            else
                            {
                                UiHelper.ShowError(this, "Activation failed!");
                                SetStatusError("Activation failed!");
                                // Passing true tells the support page that it was opened because
                                // activation failed.
                                this.NavigateToClientSupport(bActivationFailed: true);
                            }
						}
					}
					catch
					{
					}
					finally
					{
						this.SetCursor(Cursors.Arrow);
						this.HideStatusProgress();
					}
				}));
		}

		private void btnTasks_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu(sender as TorrotoMenuButton);

			this.NavigateToTaskList();
		}

		private void btnSystemLog_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu(sender as TorrotoMenuButton);

			this.NavigateToSystemLog();
		}

        /// <summary>
        /// Validation runs first. When it yields messages, the summary dialog decides whether to
        /// continue through SaveAnyway. An exception thrown during validation is swallowed and
        /// leaves bSave true, so the save still goes ahead.
        /// </summary>
        private void btnSaveConfig_Click(object sender, RoutedEventArgs e)
        {
            bool bSave = true;
            ClientValidator validator = new ClientValidator();
            ValidationSummary validationSummary = new ValidationSummary(this);

            try
            {
                validator.Validate(ClientConfig, validationSummary);
                if (validationSummary.Messages.Count > 0)
                {
                    validationSummary.ShowDialog();
                    bSave = validationSummary.SaveAnyway;
                }
            }
            catch
            {
            }

            if (bSave)
            {
                this.SetCursor(Cursors.Wait);

                #region Save Action
                // Status, progress and cursor are reset in finally, so a failed service call
                // cannot leave the wait cursor showing.
                Action saveAction = new Action(() =>
                {
                    try
                    {
                        this.SetStatus("Saving...");
                        this.ShowStatusProgress();

                        bool bFailed = false;
                        string sMessage = string.Empty;
                        this.ClientService.SaveClientConfiguration(
                            ClientConfig,
                            out bFailed,
                            out sMessage);
                        if (bFailed)
                        {
                            UiHelper.ShowError(this, sMessage);
                            this.SetStatusError(sMessage);
                        }
                        else
                        {
                            this.SetStatus(string.Format("Configuration saved at {0}", DateTime.Now.ToShortTimeString()));

                            // Refreshing the baseline only on success means the next OnTimer tick
                            // clears the Save highlight; after a failure it stays lit.
                            OriginalConfig = ClientConfig.Copy();
                        }
                    }
                    catch (Exception exc)
                    {
                        // Show a message to the user to let them know what happenend
                        ExceptionHandler.HandleException(exc);
                        this.SetStatusError("Error attempting to save!");
                    }
                    finally
                    {
                        // Always reset the UI
                        this.HideStatusProgress();
                        this.SetCursor(Cursors.Arrow);
                    }
                });
                #endregion

                this.RunAction(saveAction, null);
            }
        }

		private void btnNetwork_Click(object sender, RoutedEventArgs e)
		{
            this.NavigateToNetworkSettings();
		}

		private void btnNotification_Click(object sender, RoutedEventArgs e)
		{
			this.NavigateToNotifications();
		}

		private void btnSupport_Click(object sender, RoutedEventArgs e)
		{
			this.NavigateToClientSupport(false);
		}

        private void btnMyTorroto_Click(object sender, RoutedEventArgs e)
        {
            this.NavigateToMyTorroto();
        }

        private void btnCloud_Click(object sender, RoutedEventArgs e)
        {
            this.NavigateToCloudBackup();
        }

		#region Navigation
		internal void NavigateToSystemLog()
		{
			SystemLog systemLog = new SystemLog(this, this.ClientService);
			this.SetHighlightedMenu(this.btnSystemLog);
			systemLog.SetAsContent(this, "ContentMain");
		}

		internal void NavigateToTaskList()
		{
			TaskList taskList = new TaskList(ClientConfig, this);
			this.SetHighlightedMenu(this.btnTasks);
			taskList.SetAsContent(this, "ContentMain");
		}

		/// <summary>
		/// The new task is added to ClientConfig at once, so OnTimer highlights Save; the task
		/// reaches the service only when the configuration is saved.
		/// </summary>
		internal void NavigateForCreateTask(string sTaskName)
		{
			BackupTaskConfiguration task = new BackupTaskConfiguration();
			task.Name = sTaskName;
			task.IgnoreTimestampFiles = new List<string>();
            JobControl jobControl = null;

            // Exclusive live backup becomes the default only when live backup is enabled,
            // installed and not waiting on a reboot.
            if (this.ClientProperties.IsLiveEnabled &&
                this.ClientProperties.LiveInstalled &&
                !this.ClientProperties.RebootRequired)
            {
                task.LiveBackupType = LiveBackupTypeEnum.Exclusive;
            }

			//define default exclusions for tasks

			task.ExcludeFolders.Add("System Volume Information");
			task.ExcludeFolders.Add("HrMnt");
			task.ExcludeFolders.Add("DfsrPrivate");
			task.ExcludeFolders.Add("$recycle.bin");
			task.ExcludeFolders.Add("TorrotoSpool");
            // Excludes the application's own data folder, named by a shared constant rather than a
            // literal.
            task.ExcludeFolders.Add(Torroto.Core.Constants.FolderConstants.AppDataSubFolder);

			task.ExcludeFiles.Add("clusterhbfile");
			task.ExcludeFiles.Add("*.hrl");

			// IgnoreTimestampFiles was replaced with a fresh list above, so these patterns are the
			// new task's only entries.
			task.IgnoreTimestampFiles.Add("*.vhd");
			task.IgnoreTimestampFiles.Add("*.vhdx");
			task.IgnoreTimestampFiles.Add("*.avhd");
			task.IgnoreTimestampFiles.Add("*.avhdx");
			task.IgnoreTimestampFiles.Add("*.edb");
			task.IgnoreTimestampFiles.Add("*.mdb");
			task.IgnoreTimestampFiles.Add("*.ldf");
			task.IgnoreTimestampFiles.Add("*.stm");

            //
            // inherit user settings
            //
            task.BackupNotificationType = ClientConfig.NotificationConfig.BackupNotificationType;
            // The notification type and recipient are copied from the global notification settings
            // when the task is created; later changes to those settings do not reach this task
            // through this code.
            task.OverrideDefaultNofication = false;
            task.BackupNotifcationToAddress = ClientConfig.NotificationConfig.ToAddress;
            task.SendDeletedFiles = true;

			ClientConfig.Tasks.Add(task);

			this.SelectedTask = task;
			
			jobControl = new JobControl(this, task, this.ClientService);
			jobControl.SetAsContent(this, "ContentMain");

		}

		/// <summary>
		/// When there are no tasks or the ID matches none, the current page stays in place even
		/// though the Tasks button is highlighted.
		/// </summary>
		internal void NavigateForEditTask(string sTaskID)
		{
			JobControl jobControl = null;

			this.SetHighlightedMenu(this.btnTasks);

			if (ClientConfig.Tasks.Count > 0)
			{
				// If several tasks share an ID, the first one in list order is edited.
				BackupTaskConfiguration task = ClientConfig.Tasks.Where(t => t.ID == sTaskID).FirstOrDefault();
				if (task != null)
				{
					this.SelectedTask = task;
					jobControl = new JobControl(this, task, this.ClientService);
					jobControl.SetAsContent(this, "ContentMain");
				}
			}
		}

        internal void NavigateToNetworkSettings()
        {
            GlobalNetworkSettings networkPage = new GlobalNetworkSettings(this);
            this.SetHighlightedMenu(this.btnNetwork);

            networkPage.SetAsContent(this, "ContentMain");

        }

		internal void NavigateToNotifications()
		{
			Notifications notificationPage = new Notifications(this, ClientConfig.NotificationConfig);
			this.SetHighlightedMenu(this.btnNotification);

			notificationPage.SetAsContent(this, "ContentMain");
		}

		private void NavigateToClientSupport(bool bActivationFailed = false)
		{
			ClientSupport support = new ClientSupport(this, bActivationFailed);
			this.SetHighlightedMenu(this.btnSupport);

			support.SetAsContent(this, "ContentMain");
		}

        private void NavigateToMyTorroto()
        {
            MyTorrotoSettings myTorroto = new MyTorrotoSettings(this, ClientConfig.MyTorrotoConfig, true);
            this.SetHighlightedMenu(this.btnMyTorroto);

            myTorroto.SetAsContent(this, "ContentMain");
        }

        internal void NavigateToCloudBackup()
        {
            ClientCloud cloud = new ClientCloud(this);
            this.SetHighlightedMenu(this.btnCloud);

            cloud.SetAsContent(this, "ContentMain");
        }

        #endregion

		#region Timer
		private void OnTimer(object o)
		{
			// Invoke is synchronous, so the pool thread waits until the comparison and any dialog
			// work have finished.
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => 
			{
				if (!XmlService.ObjectsEqual(OriginalConfig, ClientConfig))
				{
					this.HighlightSaveButton = true;
				}
				else
				{
					this.HighlightSaveButton = false;
				}

				// The dialog field is set before ShowDialog runs its nested message loop, so later
				// ticks handled inside that loop see a non-null field and open no second dialog.
				if (!this.IsActivated &&
					this.activationDlg == null)
				{
					this.DoActivateDialog();
				}

			}));
		}
		#endregion

        internal void SetCannotConnectToServiceError()
        {
            this.SetError("The connection to the service was lost and could not be re-established. \nTry closing and reconnecting to the service.");
        }

        internal void UpdateClientProperties()
        {
            try
            {
				this.ClearError();
				this.ClientProperties = this.ClientService.GetClientProperties();
                // new Version throws on a string it cannot parse; the catch below then skips every
                // remaining step, leaving IsActivated, the title and the banner as they were.
                this.ServiceVersion = new Version(this.ClientProperties.Version); // report the version of the embedded client service

				this.IsActivated = this.ClientProperties.IsActivated;

				if (this.ClientProperties.IsFreeEdition)
                {
                    // Version and suffix are joined directly, so version "1.2" with suffix "b" on
                    // server "srv" gives "Torroto Client - FREE Edition - Connected to: srv
                    // (v1.2b)".
                    this.Title = string.Format("{0} - FREE Edition - Connected to: {1} (v{2})", sWindowTitle, this.ServerName, this.ClientProperties.Version + this.ClientProperties.VersionSuffix);
				}
				else if (this.ClientProperties.IsRecurring &&
					this.ClientProperties.IsExpired)
				{
                    this.Title = string.Format("{0} - (LICENSE EXPIRED) Connected to: {2} (v{1}{3})", sWindowTitle, this.ClientProperties.Version, this.ServerName, this.ClientProperties.VersionSuffix);

				}
				else if (this.ClientProperties.IsTrial)
				{
                    // For example, version "1.2" with an empty suffix, server "srv" and 12.7 days
                    // left gives "Torroto Client - (TRIAL: 12 days remaining) Connected to: srv
                    // (v1.2)", because the int cast truncates the days.
                    this.Title = string.Format("{0} - (TRIAL: {2} days remaining) Connected to: {3} (v{1}{4})", sWindowTitle, this.ClientProperties.Version, (int)this.ClientProperties.TrialPeriodRemaining.TotalDays, this.ServerName, this.ClientProperties.VersionSuffix);

				}
				else
				{
                    this.Title = string.Format("{0} - Connected to: {2} (v{1}{3})", sWindowTitle, this.ClientProperties.Version, this.ServerName, this.ClientProperties.VersionSuffix);
				}

                // Any non-empty LatestVersion appends the marker, whatever title branch ran above.
                if (!string.IsNullOrEmpty(this.ClientProperties.LatestVersion))
                {
                    this.Title += " *New version available*";
                }

                // Dynamic Traffic Banner
                this.PopulateDynamicBanner();

				if (this.ClientProperties.IsRecurring &&
					this.ClientProperties.IsExpired)
				{
					// A recurring license that has expired gets both the title marker above and
					// this error text.
					this.SetError("Your license has expired. \nPlease renew your license using the Torroto Cloud Console or activate using another license key.");
				}
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

		#region Console Messages
		private void ShowNextConsoleMessage()
		{
			// Only one message window is shown at a time; the field holds the window while
			// ShowDialog blocks and is cleared once it returns.
			if (this.consoleMessageWindow == null)
			{
				ConsoleMessage message = this.consoleMessageClient.GetNextUserMessage();
				if (message != null)
				{
					this.consoleMessageWindow = new ConsoleMessageWindow(this, message, this.ClientService);
					this.consoleMessageWindow.Owner = this;
					this.consoleMessageWindow.ShowDialog();

					this.consoleMessageWindow = null;
				}
			}
		}

		/// <summary>
		/// Handles at most one control message per poll. Code 100 is routed to
		/// ControlMessage_ResetCloudRestoreTab, and any other code is taken off the queue and
		/// ignored.
		/// </summary>
		private void ProcessNextControlMessage()
		{
			ConsoleMessage message = this.consoleMessageClient.GetNextControlMessage();
			if (message != null)
			{
				switch (message.MessageCode)
				{
					case 100:
						this.ControlMessage_ResetCloudRestoreTab(message);
						break;

					default:
						break;
				}
			}
		}

		private void OnConsoleMessageTimer(object o)
		{
			try
			{
				// Because Invoke is synchronous, the lock is held until the UI work, including any
				// message dialog, has finished, and overlapping ticks wait on the lock instead of
				// stacking dispatcher calls.
				lock (this.consoleMessageTimer)
				{
					this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
					{
						this.consoleMessageClient.GetNewMessages();
						this.ShowNextConsoleMessage();
                        this.ProcessNextControlMessage();
					}));
				}
			}
			catch (Exception exc)
			{
				// Passing false and the method name to the handler keeps polling errors from
				// stopping the timer.
				ExceptionHandler.HandleException(exc, false, "ClientWindow.OnConsoleMessageTimer");
			}
		}

		private void ControlMessage_ResetCloudRestoreTab(ConsoleMessage message)
		{
			// The tab is reset only when a JobControl is showing and the message names the
			// selected task; SelectedTask is always set before a JobControl is shown.
			if (this.ContentMain is JobControl &&
				message.ObjectID == this.SelectedTask.ID)
			{
				JobControl jobControl = (JobControl)this.ContentMain;
				jobControl.ResetCloudRestoreTab();
			}
		}
		#endregion

		#region Overrides
		protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			// Left Ctrl plus Left Shift plus W reveals the MyTorroto button.
			if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.W) &&
				System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) &&
				System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift))
			{
				this.btnMyTorroto.Visibility = System.Windows.Visibility.Visible;
			}
		}
		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled only when there are unsaved changes and the user declines to
			// discard them.
			if (this.HighlightSaveButton
				&& !UiHelper.Confirm("You have unsaved changes, are you sure you wish to exit without saving?"))
			{
				e.Cancel = true;
			}

			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			((System.IDisposable)this.ClientService).Dispose();
			Torroto.Core.Network.Proxy.ProxyTunnelEndPoint.StopAll();

			Application.Current.Shutdown();
			base.OnClosed(e);
			Process.GetCurrentProcess().Kill();
		}
		#endregion

		#region Activation
        private void lblNewVersion_Click(object sender, RoutedEventArgs e)
        {
        }

		private void lnkActivate_Click(object sender, RoutedEventArgs e)
		{
			// Runs the same begin and end pair as the timer-driven Activate path.
			this.RunAction(this.BeginActivate, this.EndActivate);
		}

		private void DoActivateDialog()
		{
			// ShowDialog blocks until the dialog closes; the field stays assigned afterwards.
			this.activationDlg = new ActivateDialog(this, false);
			this.activationDlg.ShowDialog();
		}
		#endregion

        /// <summary>
        /// Returns true only when the setup-data request returns a non-null object; a null result
        /// or any exception gives false. The parameter dictionary is sent empty.
        /// </summary>
        internal bool TestCloudCredentials(string sAccessKeyID, string sAccessKeySecret)
        {
			var parms = new Dictionary<string, string>();

            var cloudHelper = new CloudHelper(this, sAccessKeyID, sAccessKeySecret);
			
			// if this request returns the correct data, the keys are valid
			// no other information is extracted
			try
			{
				var data = cloudHelper.ProcessRequest<Torroto.Cloud.Common.Models.BackupTaskSetupData>(
					"ClientSetupData", parms);

				if (data != null)
				{
					return true;
				}
			}
			catch
			{
			}

			return false;
        }

        internal bool ActivateWithCloud(System.Windows.Window window, string sAccessKeyID, string sAccessKeySecret)
        {
			bool bSucceeded = false;

			// The credentials are written into the live config before the service call, so after a
			// failed activation they remain in ClientConfig and OnTimer highlights Save.
			ClientConfig.CloudConfig.AccessKeyID = sAccessKeyID;
            ClientConfig.CloudConfig.AccessKeySecret = sAccessKeySecret;

			// Rebinding makes the controls show the credentials just written.
			this.RefreshContext();

            // The save runs only after a successful activation. The method returns true only when
            // both activation and save succeed; a failed save shows its error on this window
            // rather than on the caller's window.
            if (this.ClientService.ActivateCloudLicense(ClientConfig))
            {
                this.UpdateClientProperties();

				// force save to persist credentials
				bool bFailed = false;
				string sMessage = string.Empty;
                this.ClientService.SaveClientConfiguration(ClientConfig, out bFailed, out sMessage);
				if (bFailed)
				{
					UiHelper.ShowError(this, sMessage);
					this.SetStatusError(sMessage);
				}
				else
				{
					OriginalConfig = ClientConfig.Copy();
					bSucceeded = true;
				}
            }
            else
            {
                UiHelper.ShowError(window, "Unable to activate.  Please check your credentials and try again.\n\nContact support@backupvendor.example if this problem perists.");
            }

			return bSucceeded;
		}

		/// <summary>
		/// Unlike ActivateWithCloud, nothing is saved and the baseline is left as it was, so the
		/// new credentials count as unsaved changes until the user saves.
		/// </summary>
		internal ApplyCloudSettingsOutput ConnectToCloud(System.Windows.Window window, string sAccessKeyID, string sAccessKeySecret)
		{
			ClientConfig.CloudConfig.AccessKeyID = sAccessKeyID;
			ClientConfig.CloudConfig.AccessKeySecret = sAccessKeySecret;

			this.RefreshContext();

			// refresh without forcing a save
			ApplyCloudSettingsOutput output = this.ClientService.ApplyCloudSettings(ClientConfig.CloudConfig);
			this.UpdateClientProperties();
			
			return output;
		}

        internal void ClearCloudCredentials()
        {
			// Whitespace-only values count as empty, so the save runs only when at least one
			// credential holds real text.
			if (! string.IsNullOrWhiteSpace(ClientConfig.CloudConfig.AccessKeyID) ||
				! string.IsNullOrWhiteSpace(ClientConfig.CloudConfig.AccessKeySecret))
			{
				ClientConfig.CloudConfig.AccessKeyID = string.Empty;
				ClientConfig.CloudConfig.AccessKeySecret = string.Empty;

				// force save to persist credentials
				bool bFailed = false;
				string sMessage = string.Empty;
				this.ClientService.SaveClientConfiguration(ClientConfig, out bFailed, out sMessage);
				if (bFailed)
				{
					UiHelper.ShowError(this, sMessage);
					this.SetStatusError(sMessage);
				}
				else
				{
					OriginalConfig = ClientConfig.Copy();
				}
			}
        }

        internal void RefreshContext()
        {
            // Assigning null first forces every binding to re-read ClientConfig; assigning the
            // same reference again would not signal a change.
            this.DataContext = null;
            this.DataContext = ClientConfig;
        }

        /// <summary>
        /// Dynamic report banner advert
        /// Spawn thread to attempt to load advert
        /// </summary>
        void PopulateDynamicBanner()
        {
            // Returns at once; the banner may appear later, once the pool thread finishes.
            ThreadPool.QueueUserWorkItem(this._PopulateDynamicBanner);
        }
        /// <summary>
        /// Attempt to load dynamic advert
        /// </summary>
        /// <param name="o"></param>
        private void _PopulateDynamicBanner(Object o)
        {
            try
            {
                bool bIsFreeEdition = false;
                string sLicenseKey = string.Empty;

                // Get information from main thread with some error protection
                try
                {
                    // The UI state is read on the dispatcher because this method runs on a pool
                    // thread. The banner is hidden first, so it stays hidden unless a new advert
                    // loads.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.pnlClientBanner.Visibility = Visibility.Collapsed; // Hide it initially
                        // Only free editions with no error showing get an advert.
                        bIsFreeEdition = this.ClientProperties.IsFreeEdition && !this.ShowError; // Don't show advert during activation problems
                        sLicenseKey = this.ClientProperties.LicenseKey;
                    }));
                }
                catch
                {
                }

                /// Attempt to populate banner
                if (bIsFreeEdition)
                {
                    try
                    {
                        // Attempt to fetch advert
                        var webContentService = new WebContentService(this.ClientService.GetCloudHostProperties());
                        // The network fetch runs on the pool thread, so the UI is not blocked
                        // while it waits.
                        var ad = webContentService.FetchClientBannerAdvert(sLicenseKey);
                        if (ad != null)
                        {
                            // Set before the image is shown, so a click on the banner already has
                            // its link.
                            this.sAdLink = ad.GetClickUrl();

                            // Populate advert on main thread
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                using (var ms = new MemoryStream(ad.Content))
                                {
                                    var image = new BitmapImage();
                                    image.BeginInit();
                                    // OnLoad decodes the image during EndInit, which lets the
                                    // using block dispose the stream without emptying the image.
                                    image.CacheOption = BitmapCacheOption.OnLoad;
                                    image.StreamSource = ms;
                                    image.EndInit();

                                    var adImage = new System.Windows.Controls.Image();
                                    adImage.Source = image;
                                    // The image is sized to the advert's pixel dimensions.
                                    adImage.Width = image.PixelWidth;
                                    adImage.Height = image.PixelHeight;
                                    this.btnClientBanner.Content = adImage;

                                    this.pnlClientBanner.Visibility = Visibility.Visible;
                                }
                            }));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follow advert link
        /// </summary>
        private void btnClientBanner_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Uri adUri;
                // Only absolute http or https links are opened; an empty or invalid link fails
                // TryCreate and the click does nothing.
                if (Uri.TryCreate(this.sAdLink, UriKind.Absolute, out adUri) &&
                    (adUri.Scheme == Uri.UriSchemeHttp || adUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(adUri.AbsoluteUri);
                }
            }
            catch
            {
            }
        }

        private void btnClientBanner_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The hand cursor over the banner shows it can be clicked; MouseLeave puts the arrow
            // back.
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void btnClientBanner_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void btnCloudConsole_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
