/*
 * Runs the cloud restore tab, which switches between three panels: restore configuration, restore
 * status, and proxy ("HyperDrive") status. InitTab fetches the task's cloud restore config from
 * the service. No config loads the configuration web page, a config with RemoteProxyActive shows
 * the proxy panel, and any other config loads the status page for its restore session. Pages
 * appear in embedded Gecko browsers and are opened through a signed Authenticate URL built from
 * sFunction and sFunctionParams, so both must be set before InitializeBrowserSession. Starting a
 * restore or a proxy session reads the user's choices back from the configuration page with script
 * calls, sends them to the service, and calls InitTab again, while the UpdateStatus override
 * refreshes the bound progress properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.ServiceModel;
using Gecko;

using Torroto.Core.Task;
using Torroto.Core.Services;
using Torroto.Core.ManagementServices;
using Torroto.Core.Backup;
using Torroto.Core.Backup.Cloud;
using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Util;
using Torroto.Cloud.Common.Services;
using System.Web;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for TaskCloudRestore.xaml
    /// </summary>
    public partial class TaskCloudRestore : TorrotoClientUserControl
    {
		#region Properties

		/// <summary>
		/// Function name sent to the web UI, "RESTORE_CONFIG" or "RESTORE_STATUS"; it is part of
		/// both the signed view and the URL.
		/// </summary>
		string sFunction;
		BackupTaskConfiguration taskConfig;
		IClientManagementService clientService;
		/// <summary>
		/// Null while the service reports no restore for the task; UpdateStatus only does work
		/// while this is set.
		/// </summary>
		CloudRestoreConfiguration restoreConfig;
		/// <summary>
		/// Created once by InitGeckoWebBrowsers and reused on every later InitTab call.
		/// </summary>
		GeckoWebBrowser webRestoreStatus;
		GeckoWebBrowser webRestoreConfig;
		TaskStatus taskStatusData;

		/// <summary>
		/// Bindable state for the XAML; the constructor sets DataContext to this control so these
		/// dependency properties are the binding source.
		/// </summary>
		public static readonly DependencyProperty RestoreStatusProperty = DependencyProperty.Register("RestoreStatus", typeof(TaskStatus), typeof(TaskCloudRestore), new UIPropertyMetadata(null));
		public TaskStatus RestoreStatus
		{
			get { return (TaskStatus)GetValue(RestoreStatusProperty); }
			set { SetValue(RestoreStatusProperty, value); }
		}

		public static readonly DependencyProperty RestoreInProgressProperty = DependencyProperty.Register("RestoreInProgress", typeof(bool), typeof(TaskCloudRestore), new UIPropertyMetadata(false));
		public bool RestoreInProgress
		{
			get { return (bool)GetValue(RestoreInProgressProperty); }
			set { SetValue(RestoreInProgressProperty, value); }
		}

		public static readonly DependencyProperty ShowVerifyProperty = DependencyProperty.Register("ShowVerify", typeof(bool), typeof(TaskCloudRestore), new UIPropertyMetadata(false));
		public bool ShowVerify
		{
			get { return (bool)GetValue(ShowVerifyProperty); }
			set { SetValue(ShowVerifyProperty, value); }
		}

		public static readonly DependencyProperty ShowAbortProperty = DependencyProperty.Register("ShowAbort", typeof(bool), typeof(TaskCloudRestore), new UIPropertyMetadata(false));
		public bool ShowAbort
		{
			get { return (bool)GetValue(ShowAbortProperty); }
			set { SetValue(ShowAbortProperty, value); }
		}

		/// <summary>
		/// While a proxy session is active, holds RestoreStatus.Progress cut down to an int; a
		/// value of -1 switches to the stopping panel.
		/// </summary>
		public static readonly DependencyProperty ActiveDownloadsProperty = DependencyProperty.Register("ActiveDownloads", typeof(int), typeof(TaskCloudRestore), new UIPropertyMetadata(0));
		public int ActiveDownloads
		{
			get { return (int)GetValue(ActiveDownloadsProperty); }
			set { SetValue(ActiveDownloadsProperty, value); }
		}

		public static readonly DependencyProperty HyperDriveStoppingProperty = DependencyProperty.Register("HyperDriveStopping", typeof(bool), typeof(TaskCloudRestore), new UIPropertyMetadata(false));
		public bool HyperDriveStopping
		{
			get { return (bool)GetValue(HyperDriveStoppingProperty); }
			set { SetValue(HyperDriveStoppingProperty, value); }
		}

		public static readonly DependencyProperty RestoreStatisticsProperty = DependencyProperty.Register("RestoreStatistics", typeof(DifferentialCloudRestoreStatistics), typeof(TaskCloudRestore), new UIPropertyMetadata(null));
		public DifferentialCloudRestoreStatistics RestoreStatistics
		{
			get { return (DifferentialCloudRestoreStatistics)GetValue(RestoreStatisticsProperty); }
			set { SetValue(RestoreStatisticsProperty, value); }
		}

		/// <summary>
		/// True whenever the latest status reports a nonzero Total.
		/// </summary>
		public static readonly DependencyProperty ProgressVisibilityProperty = DependencyProperty.Register("ProgressVisibility", typeof(bool), typeof(TaskCloudRestore), new UIPropertyMetadata(false));
		public bool ProgressVisibility
		{
			get { return (bool)GetValue(ProgressVisibilityProperty); }
			set { SetValue(ProgressVisibilityProperty, value); }
		}

		/// <summary>
		/// The restore session ID when the status page is requested; empty for the configuration
		/// page.
		/// </summary>
		private string sFunctionParams = string.Empty;


		#endregion
		#region Constructor

		/// <summary>
		/// Lock object that keeps chkVerify_Checked from sending two SetCloudRestoreVerify calls at
		/// once.
		/// </summary>
		private object setVerifyAsync = new object();

		public TaskCloudRestore(System.Windows.Window containingWindow, BackupTaskConfiguration taskConfig, IClientManagementService clientService)
        {
			this.InitializeComponent();
			ContainingWindow = containingWindow;
			this.clientService = clientService;
			this.taskConfig = taskConfig;
			this.DataContext = this;
			this.EnableStatus(1000);
        }

		/// <summary>
		/// Also acts as the reset after starting, aborting or stopping, because it fetches the
		/// config fresh every time and rebuilds the panels from it.
		/// </summary>
		public void InitTab()
		{
			restoreConfig = clientService.GetCloudRestoreConfig(ClientWindow.ClientConfig, taskConfig.ID);

			// The browsers must exist before the InitializeBrowserSession calls below navigate
			// them.
			InitGeckoWebBrowsers();

			if (restoreConfig != null)
			{
				// An active proxy session takes priority, and no web page is loaded for the proxy
				// panel.
				if (restoreConfig.RemoteProxyActive)
				{
					ShowHyperDriveStatus();
				}
				else
				{
					ShowRestoreStatus();
					sFunction = "RESTORE_STATUS";
					sFunctionParams = restoreConfig.RestoreSessionID;

					InitializeBrowserSession(webRestoreStatus);

					chkVerify.IsChecked = restoreConfig.Verify;
				}
			}
			else
			{
				// With no restore config, the configuration page is loaded with empty function
				// params.
				sFunction = "RESTORE_CONFIG";
				sFunctionParams = string.Empty;
				InitializeBrowserSession(webRestoreConfig);
				ShowRestoreConfig();
			}
		}

		private void InitGeckoWebBrowsers()
		{
			if (webRestoreConfig == null)
			{
				WindowsFormsHost host = new WindowsFormsHost();
				webRestoreConfig = new GeckoWebBrowser();

				webRestoreConfig.Width = 600;
				webRestoreConfig.Height = 350;

				webRestoreConfig.CreateControl();

				host.Child = webRestoreConfig;

				pnlConfigWebBrowser.Children.Clear();
				pnlConfigWebBrowser.Children.Add(host);
			}

			if (webRestoreStatus == null)
			{
				WindowsFormsHost host = new WindowsFormsHost();
				webRestoreStatus = new GeckoWebBrowser();

				webRestoreStatus.Width = 600;
				webRestoreStatus.Height = 350;

				webRestoreStatus.CreateControl();

				host.Child = webRestoreStatus;

				pnlStatusWebBrowser.Children.Clear();
				pnlStatusWebBrowser.Children.Add(host);
			}
		}

		protected override void UpdateStatus()
		{
			base.UpdateStatus();

			if (restoreConfig != null)
			{
				RestoreInProgress = true;

				// The status page can only load once a session ID exists, so the config is fetched
				// again until one appears.
				if (string.IsNullOrWhiteSpace(restoreConfig.RestoreSessionID))
				{
					// The web server didn't give us a RestoreSessionID previously, so let's see if it is there now
					restoreConfig = clientService.GetCloudRestoreConfig(ClientWindow.ClientConfig, taskConfig.ID);
					if (restoreConfig != null && !string.IsNullOrWhiteSpace(restoreConfig.RestoreSessionID))
					{
						// If it is there now, let's initialize the status page
						sFunctionParams = restoreConfig.RestoreSessionID;
						InitializeBrowserSession(webRestoreStatus);
					}
				}


				// The property updates run through the Dispatcher, so the bound dependency
				// properties are set on the UI thread.
				this.Dispatcher.Invoke(new Action(() =>
				{
					// Service errors here are swallowed, so a failed refresh leaves ShowAbort and
					// ShowVerify false and the other properties at their last values.
					try
					{
						this.ShowAbort = false;
						this.ShowVerify = false;

						this.RestoreStatus = clientService.GetRestoreStatus(taskConfig.ID);

						if (restoreConfig.RemoteProxyActive)
						{
							// In proxy mode, Progress is read as the active download count, and -1
							// replaces the status panel with the stopping panel.
							this.ActiveDownloads = (int)this.RestoreStatus.Progress;

							if (this.ActiveDownloads == -1)
							{
								pnlHyperDriveStatus.Visibility = System.Windows.Visibility.Collapsed;
								pnlHyperDriveStopping.Visibility = System.Windows.Visibility.Visible;
							}
						}
						else
						{
							// Statistics are fetched and Abort is offered only when the current
							// action description differs from the idle status's.
							if (this.RestoreStatus.CurrentActionDescription != Torroto.Core.Task.TaskStatus.IdleStatus.CurrentActionDescription)
							{
								// Get the RestoreStatistics ONLY if the restore is doing something
								this.RestoreStatistics = clientService.GetCloudRestoreStatistics(taskConfig.ID);
								ShowAbort = true;
							}
							// Hides progress when Total is 0, for example before any work has been
							// counted.
							this.ProgressVisibility = !(this.RestoreStatus.Total == 0);
						}
					}
					catch
					{ }
				}));

				
			}
		}

		/// <summary>
		/// Loads a page in the given browser through a signed URL; returns without navigating when
		/// the service gives no host properties.
		/// </summary>
		private void InitializeBrowserSession(GeckoWebBrowser browser)
		{
			string url = string.Empty;
			string view = string.Empty;
			string signature = string.Empty;
			string timestamp = string.Empty;
			byte[] secret = null;
			HostProperties hostProps = null;

			hostProps = clientService.GetCloudHostProperties();
			// Null when the service could not be reached; the proxy has already reported it.
			if (hostProps == null)
			{
				return;
			}

			// The same timestamp string goes into both the signed view and the URL, so both carry
			// identical values.
			timestamp = DateTimeService.CurrentFileTimeUTC.ToString();


			//----- Create view to verify signature; form is: access key id + '\n' + array name + '\n' + timestamp + '\n' + function name + '\n' + function params -----
			view = string.Format("{0}\n{1}\n{2}\n{3}\n{4}"
				, ClientWindow.ClientConfig.CloudConfig.AccessKeyID
				, taskConfig.Destination.CloudDestination.ArrayName
				, timestamp 
				, sFunction
				, sFunctionParams);

			//----- Get signature using view and secret key -----
			secret = ClientWindow.ClientConfig.CloudConfig.GetAccessKeySecret();
			// Computed with SignUtil over the view and the access key secret; the result is
			// URL-encoded into the Signature parameter below.
			signature = SignUtil.GetSignatureString(view, secret);

			//----- Construct the URL -----
			url = string.Format("{0}/TorrotoIntegratedUI/Authenticate?AccessKey={1}&ArrayName={2}&Function={3}&FunctionParams={4}&Timestamp={5}&Signature={6}"
				, hostProps.Url
				, HttpUtility.UrlEncode(ClientWindow.ClientConfig.CloudConfig.AccessKeyID)
				, HttpUtility.UrlEncode(taskConfig.Destination.CloudDestination.ArrayName)
				, HttpUtility.UrlEncode(sFunction)
				, HttpUtility.UrlEncode(sFunctionParams)
				, HttpUtility.UrlEncode(timestamp)
				, HttpUtility.UrlEncode(signature));

			//----- Request the page -----
			browser.Navigate(url);
		}

		#endregion
		#region Event Handlers

		/// <summary>
		/// Replaces restoreConfig with a new object filled from the configuration page, then
		/// requires at least one file or folder and an output folder before asking the service to
		/// start.
		/// </summary>
		private void btnTestRestore_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				restoreConfig = new CloudRestoreConfiguration();

				PrepareRestoreDataInBrowser();

				restoreConfig.OutputFolder = txtOutputFolder.Text;

				if (restoreConfig.RestoreFiles.Count == 0 && restoreConfig.RestoreFolders.Count == 0)
				{
					UiHelper.ShowError(this.ContainingClientWindow, "You must select files or folders to restore.");
					return;
				}

				if (string.IsNullOrWhiteSpace(restoreConfig.OutputFolder))
				{
					UiHelper.ShowError(this.ContainingClientWindow, "You must specify an output folder for restored files.");
					return;
				}


				bool success = false;
				string errorMsg = string.Empty;

				success = clientService.StartCloudRestore(taskConfig.ID, restoreConfig, out errorMsg);

				// On success, the config is fetched again to pick up the new restore session ID;
				// on failure, the service's errorMsg is shown.
				if (success)
				{
					//----- Get the restore config from the server with the new restore session ID -----
					this.restoreConfig = clientService.GetCloudRestoreConfig(ClientWindow.ClientConfig, taskConfig.ID);
				}
				else
				{
					UiHelper.ShowError(this.ContainingClientWindow, errorMsg);
				}

				// Runs after both success and service failure, but not after a validation return,
				// so the tab moves to the status panel once a session exists.
				InitTab();
			}
			catch (Exception error)
			{
				UiHelper.ShowException(error, "Error running restore");
			}
		}

		/// <summary>
		/// Each script result is a comma-separated list; for example "a,b" becomes ["a","b"], and
		/// an empty or blank result becomes an empty list. An empty version gives VersionTime 0,
		/// and non-numeric text makes Convert.ToInt64 throw into the caller's catch.
		/// </summary>
		private void PrepareRestoreDataInBrowser()
		{
			string sRestoreFolders = CallBrowserScript(webRestoreConfig, "getRestoreFolders()");
			string sRestoreFiles = CallBrowserScript(webRestoreConfig, "getRestoreFiles()");
			string sVersionTime = CallBrowserScript(webRestoreConfig, "getRestoreVersion()");

			if (!string.IsNullOrWhiteSpace(sRestoreFolders))
			{
				restoreConfig.RestoreFolders = sRestoreFolders.Split(new char[] { ',' }).ToList<string>();
			}
			else
			{
				restoreConfig.RestoreFolders = new List<string>();
			}

			if (!string.IsNullOrWhiteSpace(sRestoreFiles))
			{
				restoreConfig.RestoreFiles = sRestoreFiles.Split(new char[] { ',' }).ToList<string>();
			}
			else
			{
				restoreConfig.RestoreFiles = new List<string>();
			}

			if (!string.IsNullOrWhiteSpace(sVersionTime))
			{
				restoreConfig.VersionTime = Convert.ToInt64(sVersionTime);
			}
			else
			{
				restoreConfig.VersionTime = 0L;
			}
		}

		/// <summary>
		/// Evaluates the script in the page's window inside an AutoJSContext that is disposed
		/// afterwards, and returns the script's result as a string.
		/// </summary>
		private string CallBrowserScript(GeckoWebBrowser browser, string sScript)
		{
			using (AutoJSContext context = new AutoJSContext())
			{
				string sReturn = string.Empty;

				context.EvaluateScript(sScript, browser.Window.DomWindow, out sReturn);

				return sReturn;
			}
		}

		#endregion
		#region Methods

		/// <summary>
		/// Each Show method picks which panel is visible by collapsing the others.
		/// </summary>
		private void ShowRestoreStatus()
		{
			pnlConfigureRestore.Visibility = System.Windows.Visibility.Collapsed;
			pnlRestoreStatus.Visibility = System.Windows.Visibility.Visible;
			pnlHyperDriveStatus.Visibility = System.Windows.Visibility.Collapsed;
		}

		private void ShowRestoreConfig()
		{
			pnlConfigureRestore.Visibility = System.Windows.Visibility.Visible;
			pnlRestoreStatus.Visibility = System.Windows.Visibility.Collapsed;
			pnlHyperDriveStatus.Visibility = System.Windows.Visibility.Collapsed;
			pnlHyperDriveStopping.Visibility = System.Windows.Visibility.Collapsed;
		}

		private void ShowHyperDriveStatus()
		{
			// Fills the proxy folder box from restoreConfig, so restoreConfig must be non-null
			// when this runs.
			this.txtProxyFolder.Text = restoreConfig.RemoteProxyFolder;

			pnlConfigureRestore.Visibility = System.Windows.Visibility.Collapsed;
			pnlRestoreStatus.Visibility = System.Windows.Visibility.Collapsed;
			pnlHyperDriveStatus.Visibility = System.Windows.Visibility.Visible;
			pnlHyperDriveStopping.Visibility = System.Windows.Visibility.Collapsed;
		}

		/// <summary>
		/// Stores the latest restore status for the task in taskStatusData.
		/// </summary>
		protected override void UpdateStatusData()
		{
			taskStatusData = clientService.GetRestoreStatus(taskConfig.ID);
		}
		#endregion

		private void btnSetRestorePath_Click(object sender, RoutedEventArgs e)
		{
			// Opens a folder dialog for the connected server, starting at C:\; the output box
			// changes only when a folder was chosen, so cancelling keeps the old text.
			FileFolderDialog folderDialog = new FileFolderDialog(this.ContainingWindow, clientService, FileSelectorMode.Folders, this.ContainingClientWindow.ServerName, false, false, @"C:\");

			folderDialog.ShowDialog();

			if (folderDialog.SelectedFolder != null)
			{
				txtOutputFolder.Text = folderDialog.SelectedFolder.Path;
			}
		}

		private void btnAbortRestore_Click(object sender, RoutedEventArgs e)
		{
			// The abort and the reload each have their own empty catch, so a failed abort still
			// lets InitTab refresh the tab, and both failures stay silent.
			if (UiHelper.Confirm("Are you sure you wish to abort this restore?"))
			{
				try
				{
					clientService.AbortRestore(this.taskConfig.ID);
				}
				catch
				{ }

				try
				{
					this.InitTab();
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Skipped when no service is set; otherwise sends the checkbox state for this task while
		/// holding setVerifyAsync.
		/// </summary>
		private void chkVerify_Checked(object sender, RoutedEventArgs e)
		{
			lock (setVerifyAsync)
			{
				if (clientService != null)
				{
					clientService.SetCloudRestoreVerify(taskConfig.ID, chkVerify.IsChecked.Value);
				}
			}
		}

		/// <summary>
		/// Follows the same flow as btnTestRestore_Click but needs an output folder, exactly one
		/// folder and at least one file; for example, two selected folders are rejected.
		/// </summary>
		private void btnRemoteProxy_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				restoreConfig = new CloudRestoreConfiguration();

				PrepareRestoreDataInBrowser();

				restoreConfig.OutputFolder = txtOutputFolder.Text;

				if (string.IsNullOrWhiteSpace(restoreConfig.OutputFolder))
				{
					UiHelper.ShowError(this.ContainingClientWindow, "You must specify a folder where the local proxy files will be created.");
					return;
				}

				if (restoreConfig.RestoreFolders.Count != 1)
				{
					UiHelper.ShowError(this.ContainingClientWindow, "Local proxy folders are not yet supported.");
					return;
				}

				if (restoreConfig.RestoreFiles.Count == 0)
				{
					UiHelper.ShowError(this.ContainingClientWindow, "You must select one or more files.");
					return;
				}


				bool success = false;
				string errorMsg = string.Empty;

				success = clientService.StartNewRemoteProxySession(taskConfig, restoreConfig, out errorMsg);

				if (success)
				{
					//----- Get the restore config from the server with the new restore session ID -----
					this.restoreConfig = clientService.GetCloudRestoreConfig(ClientWindow.ClientConfig, taskConfig.ID);
				}
				else
				{
					UiHelper.ShowError(this.ContainingClientWindow, errorMsg);
				}
				
				InitTab();
			}
			catch (Exception error)
			{
				UiHelper.ShowException(error, "Error starting cloud proxy session");
			}
		}

		/// <summary>
		/// Stops the proxy session and reloads the tab; there is no try block here, so an exception
		/// from the service goes to the caller.
		/// </summary>
		private void btnStopHyperDrive_Click(object sender, RoutedEventArgs e)
		{
			this.clientService.StopRemoteProxySession(taskConfig.ID);

			InitTab();
		}
	}
}
