using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Torroto.Cloud.Common.Models;
using Torroto.Core.Backup;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;
using Torroto.UI.ManagementStudio.Dialogs.CloudSpeedTest;

namespace Torroto.UI.ManagementStudio.UserControls
{

	/// <summary>
	/// Interaction logic for TaskDestination.xaml
	/// </summary>
	public partial class TaskDestination : TorrotoClientUserControl
	{
		#region dependancy properties

		public static readonly DependencyProperty ErrorConnectingToCloudProperty = DependencyProperty.Register("ErrorConnectingToCloud", typeof(bool), typeof(TaskDestination), new PropertyMetadata(false));

		public bool ErrorConnectingToCloud
		{
			get { return (bool)GetValue(ErrorConnectingToCloudProperty); }
			set { SetValue(ErrorConnectingToCloudProperty, value); }
		}

		public static readonly DependencyProperty NetworkEnabledProperty =
			  DependencyProperty.Register("NetworkEnabled", typeof(bool), typeof(TaskDestination), new UIPropertyMetadata(false));

		public static readonly DependencyProperty NetworkVisibilityProperty =
			DependencyProperty.Register("NetworkVisibility", typeof(Visibility), typeof(TaskDestination), new UIPropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty EncryptionVisibilityProperty =
			DependencyProperty.Register("EncryptionVisibility", typeof(Visibility), typeof(TaskDestination), new UIPropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty CloudVisibilityProperty =
			DependencyProperty.Register("CloudVisibility", typeof(Visibility), typeof(TaskDestination), new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty ShowArrayKeyInputProperty =
			DependencyProperty.Register("ShowArrayKeyInput", typeof(bool), typeof(TaskDestination), new PropertyMetadata(false));

		public static readonly DependencyProperty CloudDataPopulatedProperty =
			DependencyProperty.Register("CloudDataPopulated", typeof(Boolean), typeof(TaskDestination), new PropertyMetadata(false));
		#endregion

		#region private variables
		private IClientManagementService clientService = null;
		private Boolean bEnableEvents = false;
		private Boolean bNetworkTestResult = false;
		private BackupTaskSetupData cloudSetupData = null;
		#endregion

		#region properties

		//The Cloud Configuration retrieved from Client Settings
		public CloudConfiguration CloudConfig { get; set; }

		//The Options that are being used in this given Backup Task
		public CloudDestination CloudDestination { get; set; }

		public BackupDestination Destination { get; set; }

		#endregion

		#region ctor
		/// <summary>
		/// Default Constructor
		/// </summary>
		public TaskDestination()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="containingWindow"></param>
		/// <param name="clientService"></param>
		public TaskDestination(Window containingWindow, IClientManagementService clientService)
		{
			this.InitializeComponent();
			this.ContainingWindow = containingWindow;
			//This is from the main Settings for the client
			this.CloudConfig = ClientWindow.ClientConfig.CloudConfig;
			//This is from the task
			this.CloudDestination = this.ContainingClientWindow.SelectedTask.Destination.CloudDestination;
			//This is the Destination that has been persisted in the database
			this.Destination = this.ContainingClientWindow.SelectedTask.Destination;
			this.CloudDataPopulated = false;

			// The control is its own data context, so the XAML bindings, such as CloudVisibility
			// on the cloud panel, resolve to these dependency properties.
			this.DataContext = this;
			this.clientService = clientService;
			//Initialize dropdowns
			this.PopulateDropDowns();
			// Set after PopulateDropDowns, so this overrides the false that SetArray may have
			// assigned during initial loading.
			this.ShowArrayKeyInput = true;
			if (!string.IsNullOrEmpty(this.Destination.NetworkConfig.EncryptPassword))
				this.encryptPassword.Password = this.Destination.NetworkConfig.EncryptPassword;
			// Set up: from here on a key typed into the cloud key box reaches the task.
			this.bEnableEvents = true;

		}
		#endregion

		#region public properties
		/// <summary>
		/// Is the network enabled?
		/// </summary>
		public Boolean NetworkEnabled
		{
			get { return (Boolean)GetValue(NetworkEnabledProperty); }
			set { SetValue(NetworkEnabledProperty, value); }
		}

		/// <summary>
		/// Determines if the Network Configuration should be displayed
		/// </summary>
		public Visibility NetworkVisibility
		{
			get { return (Visibility)GetValue(NetworkVisibilityProperty); }
			set { SetValue(NetworkVisibilityProperty, value); }
		}

		/// <summary>
		/// Should the encryption be configurable
		/// </summary>
		public Visibility EncryptionVisibility
		{
			get { return (Visibility)GetValue(EncryptionVisibilityProperty); }
			set { SetValue(EncryptionVisibilityProperty, value); }
		}

		/// <summary>
		/// Determines if the Client Cloud Configuration should be displayed
		/// </summary>
		public Visibility CloudVisibility
		{
			get { return (Visibility)GetValue(CloudVisibilityProperty); }
			set { SetValue(CloudVisibilityProperty, value); }
		}
		#endregion

		#region private methods
		/// <summary>
		/// Populates the dropdowns
		/// </summary>
		private void PopulateDropDowns()
		{
			//Populate the encryption types
			UiHelper.PopulateItemsControl<EncryptionTypeEnum, string>(this.cmbEncryptionType, NetworkConfiguration.GetEncryptionOptions());
			//Populate the key size
			UiHelper.PopulateItemsControl<int, int>(this.encryptKeySize, NetworkConfiguration.GetKeySizeOptions());
			//Populate the destination options
			UiHelper.PopulateItemsControl<BackupDestinationTypeEnum, string>(this.cmbDestinationType, BackupDestination.GetBackupDestinationOptions());
			//Set initial visibility based on destination type
			this.SetVisibilityForDestinationType();
			//Setup initial Cloud Array information
			this.InitializeCloudConfiguration();
		}

		/// <summary>
		/// Destination Type Combobox Change Event
		/// Execute when the selection type changes for Destination
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmbDestinationType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//Set Visibility for the destination type
			this.SetVisibilityForDestinationType();
		}

		/// <summary>
		/// Set the visibility for the allowed options for this type of Backup Destination
		/// </summary>
		private void SetVisibilityForDestinationType()
		{
			//Network Destination
			if (this.cmbDestinationType.SelectedIndex == 0)
			{
				this.NetworkVisibility = Visibility.Visible;
				this.CloudVisibility = Visibility.Collapsed;
			}
				//Cloud Destination
			else
			{
				this.NetworkVisibility = Visibility.Collapsed;
				this.CloudVisibility = Visibility.Visible;

				//Check if we are in the Cloud UI
				if (this.Destination.DestinationType == BackupDestinationTypeEnum.Cloud)
				{

					// Setup data is fetched only when valid credentials exist and manual
					// configuration is off; otherwise the array list is left as
					// InitializeCloudConfiguration set it.
					if (this.CloudConfig.IsValidCloudCredentials && !this.CloudConfig.UseManualConfiguration)
					{
						//Get up to the date Cloud Setup Data for the configured credentials - it will process without any array information
						this.GetCloudSetupData();
						this.PopulateWizardArrayOptions();
					}
					else
					{
						//Only show Error if user is not using manual mode
						this.ErrorConnectingToCloud = (!this.CloudConfig.UseManualConfiguration);
					}

				}
			}

			//Set Visibility for Controls (Cannot use [control].Visibility = NetworkVisibility) - it can only be bound to one control :(
			this.SetVisibility();
		}

		/// <summary>
		/// Encryption Type Combobox Change Event
		/// Execute when the selection type changes for Encryption Type
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmbEncryptionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 0 of the encryption options hides the password and key size fields; any other
			// selection shows them.
			if (this.cmbEncryptionType.SelectedIndex != 0)
			{
				this.EncryptionVisibility = Visibility.Visible;
			}
			else
			{
				this.EncryptionVisibility = Visibility.Collapsed;
			}

			this.SetVisibility();
		}

		/// <summary>
		/// Sets visibility of controls. Can't use [control].Visibility = NetworkVisibility - it can only be bound to one control :(
		/// </summary>
		private void SetVisibility()
		{
			//Encryption

			this.encryptKeySize.Visibility = this.EncryptionVisibility;
			this.encryptKeySizeLabel.Visibility = this.EncryptionVisibility;
			this.encryptPassword.Visibility = this.EncryptionVisibility;
			this.encryptPasswordLabel.Visibility = this.EncryptionVisibility;

			//Network
			this.gridNetwork.Visibility = this.NetworkVisibility;
			this.btnTestServer.Visibility = this.NetworkVisibility;
		}

		/// <summary>
		/// Checkbox Events
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkUseGlobalNetwork_Checked(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Execute Test Server Connection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnTestServer_Click(object sender, RoutedEventArgs e)
		{
			this.BeginTestNetwork();
		}

		/// <summary>
		/// Begin a task to test the network
		/// </summary>
		private void BeginTestNetwork()
		{
			// The task is captured on the UI thread before the background action starts.
			var taskConfig = this.ContainingClientWindow.SelectedTask;

			this.ContainingClientWindow.SetStatus("Testing network connection...");
			this.ContainingClientWindow.ShowStatusProgress();
			// Reset before each run, so a result left over from an earlier test cannot be shown if
			// this one fails before assigning it.
			this.bNetworkTestResult = false;
			this.ContainingClientWindow.SetCursor(System.Windows.Input.Cursors.Wait);
			this.btnTestServer.IsEnabled = false;

			RunAction(() =>
						{
							this.bNetworkTestResult = clientService.TestNetworkConfiguration(taskConfig);
						}, this.EndTestNetwork);
		}

		/// <summary>
		/// End a task to test the network
		/// </summary>
		private void EndTestNetwork()
		{
			// SetUiProperty is used instead of setting IsEnabled directly, since the completion
			// callback may not run on the UI thread.
			ContainingClientWindow.SetUiProperty("IsEnabled", btnTestServer, true);
			this.ContainingClientWindow.SetCursor(System.Windows.Input.Cursors.Arrow);
			this.ContainingClientWindow.HideStatusProgress();

			if (this.bNetworkTestResult == false)
			{
				this.ContainingClientWindow.SetStatusError("Network test failed");
				UiHelper.ShowError(this.ContainingWindow, "Unable to connect to the server.  Check the network and array settings for this task and try again.");
			}
			else
			{
				UiHelper.ShowMessage(this.ContainingWindow, "Network test OK!", MessageBoxImage.Asterisk);
				this.ContainingClientWindow.SetStatus("Network test succeeded");
			}
		}

		#region Cloud Wizard Methods
		/// <summary>
		/// Determines if the Cloud Encryption key should be shown or not
		/// </summary>
		public Boolean ShowArrayKeyInput
		{
			get { return (Boolean)GetValue(ShowArrayKeyInputProperty); }
			set { SetValue(ShowArrayKeyInputProperty, value); }
		}


		public Boolean CloudDataPopulated
		{
			get { return (Boolean)GetValue(CloudDataPopulatedProperty); }
			set { SetValue(CloudDataPopulatedProperty, value); }
		}		

		/// <summary>
		/// Queries the cloud with credentials from the CloudConfiguration
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="sMethod"></param>
		/// <param name="headers"></param>
		/// <returns></returns>
		private T ProcessRequest<T>(string sMethod, Dictionary<string, string> headers)
		{
			T returnVal = default(T);
			try
			{
				//We want to Initialize the access key and id of this instance of CloudHelper
				//with what is specifically configured in the ClientConfig, instead of ContainingClientWindow.Config.CloudConfig(Task configuration)
				CloudHelper ch = new CloudHelper(this.ContainingClientWindow, ClientWindow.ClientConfig.CloudConfig.AccessKeyID, ClientWindow.ClientConfig.CloudConfig.AccessKeySecret);
				returnVal = ch.ProcessRequest<T>(sMethod, headers);
			}
			finally
			{
				//Must reinitialize the configuration back to the tasks
				this.InitializeCloudConfiguration();
			}

			return returnVal;
		}

		/// <summary>
		/// Initializes the cloud configuration form the current Task.
		/// Selects the cloud array specified in the configuration.
		/// </summary>
		private void InitializeCloudConfiguration()
		{
			try
			{
				//Set the cloud array name
				if (!String.IsNullOrWhiteSpace(this.CloudDestination.ArrayName))
				{
					try
					{
						// Clearing and adding items raises SelectionChanged; with events off,
						// cmbCloudArray_SelectionChanged skips SetArray, so the placeholder item's
						// empty ArrayID is never treated as a user selection.
						this.bEnableEvents = false;

						//Step 1 Populate Item
						//Clear all items
						this.cmbCloudArray.Items.Clear();
						//Add back the single configured array
						this.cmbCloudArray.Items.Add(new BackupTaskArrayOption() { ArrayID = String.Empty, ArrayKey = new BackupTaskArrayKey() { IsPersonalKey = false, Key = this.CloudDestination.ArrayEncryptPassword, KeyNotFound = false }, ArrayName = this.CloudDestination.ArrayName });
						//Select it
						this.cmbCloudArray.SelectedIndex = 0;
						//Step 2 Set the encryption key
						if (String.IsNullOrWhiteSpace(this.CloudDestination.ArrayEncryptPassword))
						{
							this.ShowArrayKeyInput = true;
						}
					}
					finally
					{
						this.bEnableEvents = true;
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, false, "Error initializing cloud configuration for task {0}", this.ContainingClientWindow.SelectedTask.Name);
				this.ContainingClientWindow.SetStatusError("Error initializing cloud configuration");
			}
		}

		/// <summary>
		/// Gets the Cloud Setup Data
		/// bForce will refresh this.cloudSetupData
		/// </summary>
		private void GetCloudSetupData(Boolean bForce = false)
		{
			// Setup data is cached after the first successful call; only bForce, used by the
			// Update button, fetches it again.
			if (this.cloudSetupData == null || bForce)
			{
				var req = new Dictionary<string, string>();
				try
				{
					this.cloudSetupData = ProcessRequest<BackupTaskSetupData>("ClientSetupData", req);
				}
				catch (Exception)
				{
					// Any failure is reduced to null, and the flag set after this is what the rest
					// of the panel checks.
					this.cloudSetupData = null;
				}


				// Recomputed on every fetch, so a later successful refresh clears an earlier
				// error.
				this.ErrorConnectingToCloud = (this.cloudSetupData == null);

				//Show the Message if error connecting to Cloud Occured
				if (this.ErrorConnectingToCloud)
				{
					UiHelper.ShowMessage(this.ContainingClientWindow, "Failed to connect to the cloud service.  Check your settings and try again.", MessageBoxImage.Hand);
				}
			}
		}

		/// <summary>
		/// Populates textboxes and metadata for from the torroto cloud array with name in the configuration
		/// </summary>
		private void SetArray()
		{
			BackupTaskArrayOption arraySelection = null;
			try
			{
				this.bEnableEvents = false;
				arraySelection = this.cmbCloudArray.SelectedValue as BackupTaskArrayOption;
				// Items added by InitializeCloudConfiguration have an empty ArrayID, so only
				// arrays that came from the cloud update the destination here.
				if (arraySelection != null && !String.IsNullOrWhiteSpace(arraySelection.ArrayID))
				{
					this.CloudDestination.ArrayName = arraySelection.ArrayName;

					//During Cloud Subscription downtime, or during certain events on the cloud side the Key could occasionally be set to null
					//We want to show the error dialog
					if (arraySelection.ArrayKey.KeyNotFound == true)
					{
						UiHelper.ShowError(this.ContainingWindow, "Unable to locate a key for the selected backup array");
					}
					else
					{
						//Key found
						if (arraySelection.ArrayKey.IsPersonalKey == false)
						{
							this.CloudDestination.ArrayEncryptPassword = arraySelection.ArrayKey.Key;
							this.txtCloudEncryptKey.Password = arraySelection.ArrayKey.Key;
							this.lblCloudEncryptKey.Visibility = Visibility.Collapsed;
							this.ShowArrayKeyInput = false;
						}
						else
						{
							this.CloudDestination.ArrayEncryptPassword = arraySelection.ArrayKey.Key;
							this.txtCloudEncryptKey.Password = arraySelection.ArrayKey.Key;
							this.lblCloudEncryptKey.Visibility = Visibility.Visible;
							this.ShowArrayKeyInput = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				UiHelper.ShowException(ex, "Error retrieving cloud subscription data.");
			}
			finally
			{
				this.bEnableEvents = true;
			}
		}

		/// <summary>
		/// While populating Task BACKUP TYPE = Cloud, populate available arrays(Descripton of each option is the Array Name). Select the array configure in the task
		/// </summary>
		private void PopulateWizardArrayOptions()
		{
			// The task's array name and key are captured before the list is rebuilt, because
			// SetArray later overwrites CloudDestination from the selected item.
			var sSavedArrayName = this.CloudDestination.ArrayName;
			var sSavedArrayKey = this.CloudDestination.ArrayEncryptPassword;
			try
			{
				this.bEnableEvents = false;
				this.cmbCloudArray.Items.Clear();
				if (this.cloudSetupData != null)
				{
					if (this.cloudSetupData.Arrays.Count == 0)
					{
						UiHelper.ShowError(this.ContainingWindow, "There are no backup arrays configured in your cloud subscription.");
						// Returning here still runs finally, so events are re-enabled, but the
						// combo box stays empty and keeps its previous enabled state.
						return;
					}
					foreach (var item in this.cloudSetupData.Arrays)
					{
						this.cmbCloudArray.Items.Add(item);
					}
					// The first array is the default when the task names no array or its name is
					// no longer in the list.
					this.cmbCloudArray.SelectedIndex = 0;
					{
						//Array Specified
						if (!String.IsNullOrWhiteSpace(sSavedArrayName))
						{
							for (var i = 0; i < this.cmbCloudArray.Items.Count; i++)
							{
								var item = (BackupTaskArrayOption)this.cmbCloudArray.Items[i];
								if (item.ArrayName == sSavedArrayName)
								{
									this.cmbCloudArray.SelectedIndex = i;
									// The key saved in the task replaces the key returned by the
									// cloud for the matching array, so a personal key the user
									// already entered survives a refresh. The loop does not break;
									// if names repeat, the last match stays selected.
									item.ArrayKey.Key = sSavedArrayKey;
								}
							}
						}
						this.cmbCloudArray.IsEnabled = true;
						this.txtCloudEncryptKey.IsEnabled = true;

						// Called directly because events are off while the list is rebuilt, so the
						// SelectionChanged handler would not run SetArray.
						SetArray();

					}
				}
				else
				{
					// Without setup data, such as after a failed connection, the array picker and
					// key box are disabled, leaving nothing to select.
					this.cmbCloudArray.IsEnabled = false;
					this.txtCloudEncryptKey.IsEnabled = false;
				}
			}
			finally
			{
				this.bEnableEvents = true;
			}
		}

		/// <summary>
		/// Execute SetArray
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmbCloudArray_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.bEnableEvents == true)
			{
				this.SetArray();
			}
		}

		private void btnTestCloud_Click(object sender, RoutedEventArgs e)
		{
			// This runs synchronously on the UI thread, unlike the server test, so the window does
			// not respond until the call returns.
			Boolean bSuccess = this.clientService.CloudNetworkTest(ClientWindow.ClientConfig, this.ContainingClientWindow.SelectedTask);

			if (bSuccess)
			{
				UiHelper.ShowMessage(this.ContainingClientWindow, "Cloud settings OK!", MessageBoxImage.None);
			}
			else
			{
				UiHelper.ShowError(this.ContainingClientWindow, "Cloud test failed.  Check that you have entered the correct credentials and have specified a valid array name and encrypt key.");
			}
		}

		private void btnSpeedTest_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new CloudSpeedTestDialog(this.ContainingClientWindow.SelectedTask, this.clientService);
			dlg.ShowDialog();
		}

		private void btnUpdateCloudArrays_Click(object sender, RoutedEventArgs e)
		{
			this.GetCloudSetupData(true);
			this.PopulateWizardArrayOptions();
		}
		#endregion

		#endregion

		private void encryptPassword_PasswordChanged(object sender, RoutedEventArgs e)
		{
			this.Destination.NetworkConfig.EncryptPassword = this.encryptPassword.Password;
		}

		private void txtCloudEncryptKey_PasswordChanged(object sender, RoutedEventArgs e)
		{
			if (this.bEnableEvents)
				this.CloudDestination.ArrayEncryptPassword = this.txtCloudEncryptKey.Password;
		}

		private void txtBandwidthLimit_TextChanged(object sender, TextChangedEventArgs e)
		{
			Int32 iNewBandwidthLimit = 0;

			// Text that does not parse as a 32-bit integer, including empty text, text with spaces
			// and values above Int32.MaxValue, and a negative value set the task's limit to 0.
			// Setting the text to "0" raises this handler again, and that second pass parses. A
			// value that is kept is stored by the binding, not here.
			if (!Int32.TryParse(this.txtBandwidthLimit.Text, out iNewBandwidthLimit) || iNewBandwidthLimit < 0)
			{
				this.Destination.NetworkConfig.BandWidthLimit = 0;
				this.txtBandwidthLimit.Text = "0";
				UiHelper.ShowError(this.ContainingWindow, "You must specify a valid number between 0 and " + Int32.MaxValue + " for bandwidth limit.");
			}
		}
	}
}
