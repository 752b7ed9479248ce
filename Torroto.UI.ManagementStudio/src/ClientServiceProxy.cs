/*
 * Wraps each IClientManagementService operation so a management window can call the client service
 * without handling connection loss or exceptions itself. Each method asks CheckConnected whether a
 * link exists, forwards the call to the service field, and on any exception passes it to
 * ExceptionHandler.HandleException and returns a default instead of throwing. Failures reach the
 * user in one of three ways: a status-bar error on the optional clientWindow, a dialog through
 * UiHelper.ShowException, or nothing visible. The state this class declares is the clientWindow
 * field and three flags that limit repeated error reports from status polling.
 */
#region Usings

using System;
using System.Collections.Generic;

using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Services;
using Torroto.Core.Backup;
using Torroto.Core.Backup.Cloud;
using Torroto.Core.Backup.Configuration;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;
using Torroto.Core.ManagementServices.Client;
using Torroto.Core.Services;
using Torroto.Core.Services.HyperV;
using Torroto.Core.Task;

using System.ServiceModel;
using System.Windows;

#endregion

namespace Torroto.UI.ManagementStudio
{
	/// <summary>
	/// Implements the same interface it passes to ProxyBase as a type argument, so code written
	/// against IClientManagementService can use this wrapper in place of a raw service object.
	/// </summary>
	public class ClientServiceProxy : ProxyBase<IClientManagementService>, IClientManagementService
	{
		#region Members

		/// <summary>
		/// Optional and publicly assigned. Most methods check it for null first and skip their
		/// status-bar or message-box updates when no window is attached.
		/// </summary>
		public ClientWindow clientWindow;

		/// <summary>
		/// Set after the first failed GetBackupStatus or GetAllBackupTaskItems, so repeated polling
		/// failures reach ExceptionHandler only once. A successful GetBackupStatus clears it. Both
		/// methods share it, so a failure in one also silences the next failure of the other.
		/// </summary>
		private bool bStatusErrorReported;
		/// <summary>
		/// Same one-report rule as bStatusErrorReported, but used only by GetLiveBackupStatus, so
		/// live-status failures are tracked apart from ordinary status failures.
		/// </summary>
		private bool bLiveStatusErrorReported;
		/// <summary>
		/// One-report flag for GetRestoreStatus alone. It is cleared by a successful restore-status
		/// call.
		/// </summary>
		private bool bRestoreStatusErrorReported;

		#endregion

		#region Constructor/Destructor

		/// <summary>
		/// Passes the fixed name "ClientManagement" to ProxyBase along with the caller's address,
		/// port and password. The constructor body adds nothing beyond this.
		/// </summary>
		public ClientServiceProxy(string sAddress, string sPort, string sPassword)
			: base("ClientManagement", sAddress, sPort, sPassword)
		{

		}


		#endregion

		#region IClientManagementService Members - Backups and restores

		public ClientConfiguration GetClientConfiguration()
		{
			// Stays null when CheckConnected fails or the call throws. Only the exception case
			// puts an error on the status bar.
			ClientConfiguration result = null;
			try
			{
				if (CheckConnected())
				{
					// Fetches the service key into TextService before the configuration is read.
					// Its return value is ignored. GetKey catches its own failures, so a failed
					// key fetch does not stop the configuration request.
					GetKey();
					result = service.GetClientConfiguration();
					// A missing CloudConfig is replaced with an empty one, so callers can read
					// cloud settings without a null check.
					if (result.CloudConfig == null)
						result.CloudConfig = new CloudConfiguration();
					// The copy handed back carries one more than the service's revision, so a
					// service value of 4 reaches the caller as 5. SaveClientConfiguration raises
					// it again after each accepted save.
					result.RevisionNumber++;
				}
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error loading configuration");
				ExceptionHandler.HandleException(ex, false);
			}
			return result;
		}

		public void SaveClientConfiguration(ClientConfiguration config, out bool bException, out string sExceptionMessage)
		{
			// The out values start as "no error, empty text". They stay that way when
			// CheckConnected fails, even though nothing was sent in that case.
			bException = false;
			sExceptionMessage = string.Empty;
			try
			{
				if (CheckConnected())
				{
					// The service reports its own failure through the same two out parameters,
					// which overwrite the defaults set above.
					service.SaveClientConfiguration(config, out bException, out sExceptionMessage);
					// Only a save the service accepted advances the caller's RevisionNumber, for
					// example from 5 to 6. A rejected save leaves the number unchanged.
					if (!bException)
						config.RevisionNumber++;
				}
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error saving configuration");
				// An exception thrown by the call is turned into the same out-parameter form as a
				// service-side failure. The text comes from ExceptionHandler.GetExceptionString,
				// so callers handle both failures one way.
				bException = true;
				sExceptionMessage = ExceptionHandler.GetExceptionString(ex);
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public void TriggerBackup(string sBackupTaskConfigId)
		{
			try
			{
				// No result comes back, so the window is the only feedback. A missing link shows
				// the cannot-connect message instead of a generic status error.
				if (CheckConnected())
					service.TriggerBackup(sBackupTaskConfigId);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error triggering backup");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public void TriggerVerify(string sBackupTaskConfigId)
		{
			try
			{
				// Same shape as TriggerBackup. A disconnected link and an exception produce
				// different messages on the window.
				if (CheckConnected())
					service.TriggerVerify(sBackupTaskConfigId);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error triggering verify");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public bool TriggerRestore(RestoreTaskConfiguration restoreConfig)
		{
			// False covers a refused restore, a missing link and an exception alike. Callers
			// cannot tell from the return value alone whether the service was ever asked.
			bool result = false;
			try
			{
				if (CheckConnected())
					result = service.TriggerRestore(restoreConfig);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error triggering restore");
				ExceptionHandler.HandleException(ex, false);
			}
			return result;
		}

		public void AbortBackup(string sBackupTaskConfigId)
		{
			try
			{
				// Unlike the trigger methods, a missing link here is silent. Only an exception
				// reaches the status bar.
				if (CheckConnected())
					service.AbortBackup(sBackupTaskConfigId);
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error aborting backup");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public void AbortRestore(string sBackupTaskConfigId)
		{
			try
			{
				// Same silent-when-disconnected handling as AbortBackup, with its own status text
				// on failure.
				if (CheckConnected())
					service.AbortRestore(sBackupTaskConfigId);
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error aborting restore");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public void PauseBackup(string sBackupTaskConfigId)
		{
			try
			{
				// Pause follows the abort pattern: nothing is shown when CheckConnected fails.
				if (CheckConnected())
					service.PauseBackup(sBackupTaskConfigId);
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error pausing backup");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public TaskStatus GetBackupStatus(string sBackupTaskConfigId)
		{
			// Null when disconnected or on failure. A disconnected call leaves
			// bStatusErrorReported as it was.
			TaskStatus tsBackup = null;
			try
			{
				if (CheckConnected())
				{
					tsBackup = service.GetBackupStatus(sBackupTaskConfigId);
					// A successful poll re-enables reporting. For example, the sequence fail,
					// fail, succeed, fail hands the first and fourth exceptions to
					// ExceptionHandler.
					bStatusErrorReported = false;
				}
			}
			catch (System.Exception ex)
			{
				// Only the first failure in a run is passed on, and nothing appears on the status
				// bar. This keeps a repeatedly polled status from producing a report on every
				// tick.
				if (!bStatusErrorReported)
				{
					bStatusErrorReported = true;
					ExceptionHandler.HandleException(ex, false);
				}
			}
			return tsBackup;
		}

		public TaskStatus GetLiveBackupStatus(string sBackupTaskConfigId)
		{
			TaskStatus tsBackup = null;
			try
			{
				if (CheckConnected())
				{
					// Same pattern as GetBackupStatus but with bLiveStatusErrorReported, so a
					// live-status success does not re-enable ordinary status reports.
					tsBackup = service.GetLiveBackupStatus(sBackupTaskConfigId);
					bLiveStatusErrorReported = false;
				}
			}
			catch (System.Exception ex)
			{
				if (!bLiveStatusErrorReported)
				{
					bLiveStatusErrorReported = true;
					ExceptionHandler.HandleException(ex, false);
				}
			}
			return tsBackup;
		}

		public TaskStatus GetRestoreStatus(string sBackupTaskConfigId)
		{
			TaskStatus tsRestore = null;
			try
			{
				if (CheckConnected())
				{
					// Uses its own flag, so restore-status failures are reported independently of
					// backup-status failures.
					tsRestore = service.GetRestoreStatus(sBackupTaskConfigId);
					bRestoreStatusErrorReported = false;
				}
			}
			catch (System.Exception ex)
			{
				if (!bRestoreStatusErrorReported)
				{
					bRestoreStatusErrorReported = true;
					ExceptionHandler.HandleException(ex, false);
				}
			}
			return tsRestore;
		}

        public List<BackupTaskViewItem> GetAllBackupTaskItems()
        {
            List<BackupTaskViewItem> taskItems = null;
            try
            {
                // No success path here clears bStatusErrorReported. After one failure, only a
                // successful GetBackupStatus lets a later failure of this method be reported
                // again.
                if (CheckConnected())
                    taskItems = service.GetAllBackupTaskItems();
            }
            catch (Exception ex)
            {
                if (!bStatusErrorReported)
                {
                    bStatusErrorReported = true;
                    ExceptionHandler.HandleException(ex, false);
                }
            }
            return taskItems;
        }

		#endregion

		#region IClientManagementService Members - File system

		public BrowseInformation GetBrowseInformation(string sPath)
		{
			BrowseInformation biReturn = null;
			try
			{
				// A missing link shows the cannot-connect message. An exception is passed on
				// without any status-bar text, and the caller sees only null.
				if (CheckConnected())
					biReturn = service.GetBrowseInformation(sPath);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return biReturn;
		}

		public BrowseInformation GetVolumeInformation()
		{
			BrowseInformation biReturn = null;
			try
			{
				// Null both when disconnected and on failure, with no message to the user in
				// either case.
				if (CheckConnected())
					biReturn = service.GetVolumeInformation();
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return biReturn;
		}

		#endregion

		#region IClientManagementService Members - System log

		/// <summary>
		/// Unlike the status methods, a failure here also shows an error dialog.
		/// </summary>
		public SystemLogView GetSystemLog(string sObjectID, SystemLogEntryTypeEnum? enLogType, int iPage, int iNumRecords)
		{
			// Null when disconnected or when the call failed. Only the failure case raises the
			// dialog.
			SystemLogView logData = null;
			try
			{
				if (CheckConnected())
					logData = service.GetSystemLog(sObjectID, enLogType, iPage, iNumRecords);
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error retrieving activity log data");
				ExceptionHandler.HandleException(ex, false);
			}
			return logData;
		}

		[OperationContract]
		public BackupLogView GetBackupTaskHistory(string sBackupTaskConfigId)
		{
			// Null on a missing link or on failure. A failure also raises a dialog with the
			// backup-log text below.
			BackupLogView blRet = null;
			try
			{
				if (CheckConnected())
					blRet = service.GetBackupTaskHistory(sBackupTaskConfigId);
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error retrieving backup log data");
				ExceptionHandler.HandleException(ex, false);
			}
			return blRet;
		}

		public byte[] GetCompressedBackupLogFile(string sBackupTaskConfigId, string sBackupLogID)
		{
			// The byte array is passed through exactly as received; nothing here decompresses it.
			// It is null when disconnected or on failure.
			byte[] bLogFile = null;
			try
			{
				if (CheckConnected())
					bLogFile = service.GetCompressedBackupLogFile(sBackupTaskConfigId, sBackupLogID);
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error retrieving backup log file");
				ExceptionHandler.HandleException(ex, false);
			}
			return bLogFile;
		}

		#endregion

		#region IClientManagementService Members - Security - SAN

		public List<string> GetLocalBackupArrayNames(out bool bServerInstalled)
		{
			// Never returns null: a missing link or a failure yields an empty list, and
			// bServerInstalled starts false and changes only if the service call sets it.
			List<string> innerArrays = null;
			bServerInstalled = false;
			try
			{
				if (CheckConnected())
                    innerArrays = service.GetLocalBackupArrayNames(out bServerInstalled);
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error retrieving local array names");
				ExceptionHandler.HandleException(ex, false);
			}
			// Normalising to an empty list lets callers enumerate the result directly.
			if (innerArrays == null)
				innerArrays = new List<string>();
			return innerArrays;
		}

		#endregion

		#region IClientManagementService Members - Command line interface

		public bool TestNetworkConfiguration(BackupTaskConfiguration taskConfig)
		{
			bool bTest = false;
			try
			{
				if (CheckConnected())
				{
					// The status bar shows the outcome whether the test passed or failed. An
					// exception instead raises a dialog and returns false.
					bTest = service.TestNetworkConfiguration(taskConfig);
					if (bTest)
						clientWindow.SetStatus("Network test succeeded");
					else
                        clientWindow.SetStatusError("Network test failed");
				}
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error running network test");
				ExceptionHandler.HandleException(ex, false);
			}
			return bTest;
		}

		public ClientProperties GetClientProperties()
		{
			// Null when disconnected (the window shows cannot-connect) or on failure (a dialog
			// appears).
			ClientProperties prop = null;
			try
			{
                if (CheckConnected())
                    prop = service.GetClientProperties();
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error retrieving client properties");
				ExceptionHandler.HandleException(ex, false);
			}
			return prop;
		}

		public bool ActivateTrial()
		{
			// False covers a refused trial, a missing link and an exception. Only the last two
			// produce a message.
			bool result = false;
			try
			{
                if (CheckConnected())
                    result = service.ActivateTrial();
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error activating trial");
				ExceptionHandler.HandleException(ex, false);
			}
			return result;
		}

		public bool ActivateLicense(string sLicenseKey)
		{
			// Same result rules as ActivateTrial. The key is forwarded unchanged.
			bool result = false;
			try
			{
                if (CheckConnected())
                    result = service.ActivateLicense(sLicenseKey);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error activating license");
				ExceptionHandler.HandleException(ex, false);
			}
			return result;
		}

		public DateTime GetTaskPausedTime(string sBackupTaskConfigId)
		{
			// Starts from DateTimeService.NullDate, which is what callers receive when
			// disconnected or on failure, so they should compare against that value.
			DateTime dt = DateTimeService.NullDate;
			try
			{
                if (CheckConnected())
                    dt = service.GetTaskPausedTime(sBackupTaskConfigId);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				// A read failure is not shown to the user, unlike SetTaskPausedTime below, which
				// raises a dialog.
				ExceptionHandler.HandleException(ex, false);
			}
			return dt;
		}

		public void SetTaskPausedTime(string sBackupTaskConfigId, DateTime dt)
		{
			try
			{
                if (CheckConnected())
                    service.SetTaskPausedTime(sBackupTaskConfigId, dt);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				UiHelper.ShowException(ex, "Error setting task paused state");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public bool CreateClientDiagnosticFileSet()
		{
			// False on failure or when disconnected, with no message either way.
			bool bSuccess = false;
			try
			{
				if (CheckConnected())
					bSuccess = service.CreateClientDiagnosticFileSet();
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return bSuccess;
		}

		public bool ClusterClearBackupStateForSharedVolume(string sVolumePathName)
		{
			bool bSuccess = false;
			try
			{
				if (CheckConnected())
				{
					// The result is returned whether or not a window is attached. The message
					// boxes below appear only when clientWindow is set and cover both outcomes.
					bSuccess = service.ClusterClearBackupStateForSharedVolume(sVolumePathName);
					if (clientWindow != null)
					{
						if (bSuccess)
							UiHelper.ShowMessage(clientWindow, "Clear backup state completed.");
						else
							UiHelper.ShowMessage(clientWindow, "Clear backup state failed.  Check the logs for details.");
					}
				}
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return bSuccess;
		}

		public EmailTestResult SendTestEmail(NotificationConfiguration notificationConfig)
		{
			EmailTestResult result = null;
			try
			{
				// Null only when disconnected. An exception instead yields a new result whose
				// ErrorText holds the exception string, so callers get a reason to show.
				if (CheckConnected())
					result = service.SendTestEmail(notificationConfig);
            }
            catch (System.Exception ex)
            {
                result = new EmailTestResult();
                result.ErrorText = ExceptionHandler.GetExceptionString(ex);
				ExceptionHandler.HandleException(ex, false);
			}
			return result;
		}

		public string GetActivationRequest(string sLicenseKey)
		{
			// Empty string, not null, when disconnected or on failure, so callers can test with
			// string.IsNullOrEmpty.
			string sActivationRequest = string.Empty;
			try
			{
				if (CheckConnected())
					sActivationRequest = service.GetActivationRequest(sLicenseKey);
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return sActivationRequest;
		}

		public bool ManualActivate(string sActivationResponse)
		{
			bool bSuccess = false;
			try
			{
				// False when disconnected, when the service rejects the response, or when the call
				// throws. None of these cases shows a message.
				if (CheckConnected())
					bSuccess = service.ManualActivate(sActivationResponse);
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return bSuccess;
		}

		public string GetKey()
		{
			string sKey = string.Empty;
			try
			{
                if (CheckConnected())
                {
                    sKey = service.GetKey();
                    // The key goes into TextService only after a successful call. On failure
                    // TextService is not touched and an empty string is returned.
                    Torroto.Core.Services.TextService.SetKey(sKey);
                }
            }
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
			return sKey;
		}

		public bool TestMyTorroto(string sCustomerID, string sPassword)
		{
			bool bLoggedIn = false;
			try
			{
				if (CheckConnected())
					bLoggedIn = service.TestMyTorroto(sCustomerID, sPassword);
			}
			catch (System.Exception ex)
			{
				// The explicit false makes an exception read as a failed login rather than relying
				// on the initial value.
				bLoggedIn = false;
				ExceptionHandler.HandleException(ex, false);
			}
			return bLoggedIn;
		}

		public void ResetLiveBackup(string sTaskID)
		{
			try
			{
				if (CheckConnected())
				{
					// The confirmation appears only after the service call returns without
					// throwing. A missing link is silent.
					service.ResetLiveBackup(sTaskID);
					if (clientWindow != null)
						clientWindow.SetStatus("Live backup / change tracking has been reset");
				}
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex, false);
			}
		}

		#endregion

		#region IClientService Members - Cloud

		public bool StartCloudRestore(string sBackupTaskConfigId, CloudRestoreConfiguration cloudRestoreConfig, out string sErrorMessage)
		{
			bool bSuccess = false;
			sErrorMessage = string.Empty;
			try
			{
				// The service's own reason comes back through sErrorMessage. On an exception this
				// method does not fill it, unlike StartNewRemoteProxySession, so callers may get
				// false with empty text.
				if (CheckConnected())
					bSuccess = service.StartCloudRestore(sBackupTaskConfigId, cloudRestoreConfig, out sErrorMessage);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error starting cloud restore");
				ExceptionHandler.HandleException(ex, false);
			}
			return bSuccess;
		}

        public void SetCloudRestoreVerify(string sBackupTaskConfigId, bool bVerify)
        {
            try
            {
                // No result is returned. Failures show only on the window.
                if (CheckConnected())
                    service.SetCloudRestoreVerify(sBackupTaskConfigId, bVerify);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
            }
            catch (Exception ex)
            {
                if (clientWindow != null)
                    clientWindow.SetStatusError("Error setting verify status");
                ExceptionHandler.HandleException(ex, false);
            }
        }

		public CloudRestoreConfiguration GetCloudRestoreConfig(ClientConfiguration clientConfig, string sBackupTaskConfigId)
		{
			CloudRestoreConfiguration restoreConfig = null;
			try
			{
				// Null when disconnected or on failure. The client configuration is forwarded as
				// given.
				if (CheckConnected())
					restoreConfig = service.GetCloudRestoreConfig(clientConfig, sBackupTaskConfigId);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error retrieving cloud restore configuration");
				ExceptionHandler.HandleException(ex, false);
			}
			return restoreConfig;
		}

		public HostProperties GetCloudHostProperties()
		{
			HostProperties prop = null;
			try
			{
				// Null on a missing link or failure. Each case gives a different status message.
				if (CheckConnected())
					prop = service.GetCloudHostProperties();
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error retrieving cloud host properties");
				ExceptionHandler.HandleException(ex, false);
			}
			return prop;
		}

        public bool CloudNetworkTest(ClientConfiguration clientConfig, BackupTaskConfiguration taskConfig)
         {
             bool bSuccess = false;
             try
             {
                 if (CheckConnected())
                 {
                     // The status bar shows the test outcome for both pass and fail. An exception
                     // gives a separate error text and returns false.
                     bSuccess = service.CloudNetworkTest(clientConfig, taskConfig);
                     if (bSuccess)
                         clientWindow.SetStatus("Network test succeeded");
                     else
                         clientWindow.SetStatusError("Network test failed");
                 }
                 else if (clientWindow != null)
                     clientWindow.SetCannotConnectToServiceError();
             }
             catch (System.Exception ex)
             {
                 if (clientWindow != null)
                    clientWindow.SetStatusError("Error running cloud network test");
                 ExceptionHandler.HandleException(ex, false);
             }
             return bSuccess;
         }

        public GetConsoleMessagesOutput GetConsoleMessages(GetConsoleMessagesInput input)
        {
            GetConsoleMessagesOutput output = null;
            try
            {
                // Null when disconnected or on failure. The input object is forwarded unchanged.
                if (CheckConnected())
                    output = service.GetConsoleMessages(input);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
            }
            catch (Exception ex)
            {
                if (clientWindow != null)
                    clientWindow.SetStatusError("Error retrieving console messages");
                ExceptionHandler.HandleException(ex, false);
            }
            return output;
        }

        public void DismissMessage(string sMessageID)
        {
            try
            {
                // Nothing is returned. Failures are visible only on the status bar.
                if (CheckConnected())
                    service.DismissMessage(sMessageID);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
            }
            catch (Exception ex)
            {
                if (clientWindow != null)
                    clientWindow.SetStatusError("Error deleting console messages");
                ExceptionHandler.HandleException(ex, false);
            }
        }

		public HyperVConfiguration GetHyperVConfiguration()
		{
			HyperVConfiguration hvc = null;
			try
			{
				if (CheckConnected())
					hvc = service.GetHyperVConfiguration();
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
            }
			catch (Exception ex)
			{
				// An exception yields an empty HyperVConfiguration rather than null. A missing
				// link still returns null, so callers must handle both shapes.
				if (clientWindow != null)
					clientWindow.SetStatusError("Error retrieving virtual machine list");
				ExceptionHandler.HandleException(ex, false);
				hvc = new HyperVConfiguration();
			}
			return hvc;
		}

		public SpeedTestOutput AppSpeedTest(SpeedTestInput input, ClientConfiguration clientConfig, BackupTaskConfiguration taskConfig)
        {
            SpeedTestOutput output = null;
            try
            {
                if (CheckConnected())
					output = service.AppSpeedTest(input, clientConfig, taskConfig);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
            }
            catch (Exception ex)
            {
                if (clientWindow != null)
                    clientWindow.SetStatusError("Error running cloud application speed test");
                ExceptionHandler.HandleException(ex, false);
                // Even a failed run returns an output object, with the exception text in Message
                // so the caller can display it. Null remains possible when disconnected.
                output = new SpeedTestOutput();
                output.Message = ExceptionHandler.GetExceptionString(ex);
            }
            return output;
        }

		public bool ActivateCloudLicense(ClientConfiguration clientConfig)
		{
			bool success = false;
			try
			{
				// False when disconnected, refused, or on an exception. Only the exception sets a
				// status error.
				if (CheckConnected())
					success = service.ActivateCloudLicense(clientConfig);
				else if (clientWindow != null)
					clientWindow.SetCannotConnectToServiceError();
			}
			catch (Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error activating cloud license");
				ExceptionHandler.HandleException(ex, false);
			}
			return success;
		}

		public bool StartNewRemoteProxySession(BackupTaskConfiguration taskConfig, CloudRestoreConfiguration restoreConfig, out string sErrorMessage)
		{
			bool bSuccess = false;
			sErrorMessage = string.Empty;
			try
			{
				if (CheckConnected())
					bSuccess = service.StartNewRemoteProxySession(taskConfig, restoreConfig, out sErrorMessage);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error starting HyperDrive session");
				ExceptionHandler.HandleException(ex, false);
				// The exception text is copied into sErrorMessage after handling, so callers get a
				// reason from both service-side and thrown failures.
				sErrorMessage = ExceptionHandler.GetExceptionString(ex);
			}
			return bSuccess;
		}

		public void StopRemoteProxySession(string sTaskID)
		{
			try
			{
				// Nothing is returned. A disconnected link and an exception produce different
				// window messages.
				if (CheckConnected())
					service.StopRemoteProxySession(sTaskID);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (System.Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error stopping HyperDrive session");
				ExceptionHandler.HandleException(ex, false);
			}
		}

		public BrowseProxyVolumeOutput BrowseRemoteProxy(BrowseProxyVolumeInput input)
		{
			BrowseProxyVolumeOutput output = null;
			try
			{
				if (CheckConnected())
					output = service.BrowseRemoteProxy(input);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error browsing remote proxy volume");
				ExceptionHandler.HandleException(ex, false);
				// The fallback has empty file, folder and volume lists and repeats input.Path. A
				// browse view can then show an empty listing for the requested path instead of
				// handling null.
				output = new BrowseProxyVolumeOutput() { Files = new List<RemoteProxyFileItem>(), Folders = new List<string>(), Path = input.Path, Volumes = new List<string>() };
			}
			return output;
		}

		public DifferentialCloudRestoreStatistics GetCloudRestoreStatistics(string sBackupTaskConfigId)
		{
			DifferentialCloudRestoreStatistics stats = null;
			try
			{
				if (CheckConnected())
					stats = service.GetCloudRestoreStatistics(sBackupTaskConfigId);
                else if (clientWindow != null)
                    clientWindow.SetCannotConnectToServiceError();
			}
			catch (Exception ex)
			{
				if (clientWindow != null)
					clientWindow.SetStatusError("Error retrieving cloud restore statistics");
				ExceptionHandler.HandleException(ex, false);
				// An exception yields empty statistics rather than null. A missing link still
				// returns null.
				stats = new DifferentialCloudRestoreStatistics();
			}
			return stats;
		}

		public ApplyCloudSettingsOutput ApplyCloudSettings(CloudConfiguration cloudConfig)
		{
			ApplyCloudSettingsOutput output = null;
			try
			{
				if (CheckConnected())
					output = service.ApplyCloudSettings(cloudConfig);
				else if (clientWindow != null)
					clientWindow.SetCannotConnectToServiceError();
			}
			catch (Exception ex)
			{
                if (clientWindow != null)
                    clientWindow.SetStatusError("Error connecting to the Torroto Cloud service");
				ExceptionHandler.HandleException(ex, false);
				// An exception yields an empty output object. When CheckConnected fails the result
				// is still null, so callers must handle both cases.
				output = new ApplyCloudSettingsOutput();
			}
			return output;
		}

		#endregion
	}
}
