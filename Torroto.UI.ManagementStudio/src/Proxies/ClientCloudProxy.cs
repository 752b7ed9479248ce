/*
 * Stands in for the client management services when the studio runs from the cloud console. It
 * works on local copies of the client configuration, client properties and Hyper-V settings
 * unpacked from an edit package, and it posts saved configuration back to the cloud host over
 * HTTP. Read methods return those copies or empty placeholder results. Most actions that would
 * need a live client show a not-available error on the client window and return false, null or a
 * default. The same package object is kept and updated on every save.
 */
using System;
using System.Collections.Generic;
using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Services;
using Torroto.Core.Backup;
using Torroto.Core.Backup.Cloud;
using Torroto.Core.ManagementServices;
using Torroto.Core.ManagementServices.Client;
using Torroto.Core.Services;
using Torroto.Core.Services.HyperV;
using Torroto.Core.Task;
using System.Net;
using System.IO;

namespace Torroto.UI.ManagementStudio.Proxies
{
  class ClientCloudProxy : IClientManagementService, IFileSystemBrowseService, ISystemLogManagementService, IManagementServiceBase, IConsoleMessageService, ICloudFunctions, IDisposable
  {
    /// <summary>
    /// One text serves both the error dialog and the methods that report failure through return
    /// values or out parameters.
    /// </summary>
    private const string c_sFunctionNotAvailable = "This function is not available when the application has been launched from the Torroto Cloud Console.";
    private ClientConfiguration clientConfig = null;
    /// <summary>
    /// Owner for the not-available error dialog; the constructor leaves it null.
    /// </summary>
    internal ClientWindow clientWindow = null;
    private ClientProperties clientProps = null;
    private HyperVConfiguration hypervConfig = null;
    private string sCloudToken = string.Empty;
    private string sKey = string.Empty;
    /// <summary>
    /// Kept so each save can replace its configuration XML and resend the whole package, with the
    /// other XML parts and the key as received.
    /// </summary>
    private ClientConfigurationEditPackage editPackage = null;

    public ClientCloudProxy(ClientConfigurationEditPackage editPackage)
    {
      // The three XML parts are parsed once here, and later reads return these same objects rather
      // than fresh copies from the package.
      clientConfig = Torroto.Core.Services.XmlService.ObjectFromXml<ClientConfiguration>(editPackage.ClientConfigXml);
      clientProps = Torroto.Core.Services.XmlService.ObjectFromXml<ClientProperties>(editPackage.ClientPropertiesXml);
      hypervConfig = Torroto.Core.Services.XmlService.ObjectFromXml<HyperVConfiguration>(editPackage.HyperVConfigXml);
      sKey = editPackage.Key;
      this.editPackage = editPackage;
      // Called for its side effect of pushing the package key into TextService; the return value
      // is ignored.
      GetKey();
    }

    private void FunctionNotAvailable()
    {
      UiHelper.ShowError(clientWindow, c_sFunctionNotAvailable);
    }

    #region IClientManagementService Members

    public ClientConfiguration GetClientConfiguration()
    {
      return clientConfig;
    }

    public void SaveClientConfiguration(ClientConfiguration config, out bool bException, out string sExceptionMessage)
    {
      bException = false;
      sExceptionMessage = string.Empty;
      // Bumps the revision on the caller's own object before serializing, so a configuration at
      // revision 7 is sent as 8 and the caller's instance also reads 8 afterwards.
      config.RevisionNumber++;
      // Only the configuration XML in the stored package is replaced; the properties and Hyper-V
      // XML go out unchanged.
      editPackage.ClientConfigXml = Torroto.Cloud.Common.Services.XmlService.ObjectToXml(config);
      SaveClientConfigurationEditPackage(editPackage, out bException, out sExceptionMessage);
    }

    public bool TriggerRestore(Torroto.Core.Backup.Configuration.RestoreTaskConfiguration restoreConfig)
    {
      FunctionNotAvailable();
      return false;
    }

    public void TriggerBackup(string sBackupTaskConfigId)
    {
      FunctionNotAvailable();
    }

    public void TriggerVerify(string sBackupTaskConfigId)
    {
      FunctionNotAvailable();
    }

    public void AbortBackup(string sBackupTaskConfigId)
    {
      FunctionNotAvailable();
    }

    public void AbortRestore(string sBackupTaskConfigId)
    {
      FunctionNotAvailable();
    }

    public void PauseBackup(string sBackupTaskConfigId)
    {
      FunctionNotAvailable();
    }

    public TaskStatus GetBackupStatus(string sBackupTaskConfigId)
    {
      // With no live client, no task is running, so the status queries report idle.
      return TaskStatus.IdleStatus;
    }

    public TaskStatus GetRestoreStatus(string sBackupTaskConfigId)
    {
      return TaskStatus.IdleStatus;
    }

    public TaskStatus GetLiveBackupStatus(string sBackupTaskConfigId)
    {
      return TaskStatus.IdleStatus;
    }

    public List<BackupTaskViewItem> GetAllBackupTaskItems()
    {
      List<BackupTaskViewItem> retlist = new List<BackupTaskViewItem>();

      // Each configured task becomes one view item; with no tasks the list is empty.
      foreach (BackupTaskConfiguration config in clientConfig.Tasks)
      {
        // No run history is available here, so timestamps use DateTimeService.NullDate, the
        // duration is zero and both states are NotStarted; only the ID, name and live settings
        // come from the configuration.
        retlist.Add(new BackupTaskViewItem()
        {
          Deleted = false,
          IsLiveTask = config.Live,
          LastResult = 0,
          LastRunDuration = new TimeSpan(0),
          LastRunTimestamp = DateTimeService.NullDate,
          LiveBackupType = config.LiveBackupType,
          LiveState = Core.Task.TaskStateEnum.NotStarted,
          New = false,
          NextRunTimestamp = DateTimeService.NullDate,
          State = Core.Task.TaskStateEnum.NotStarted,
          TaskID = config.ID,
          TaskName = config.Name
        });
      }

      return retlist;
    }

    public BackupLogView GetBackupTaskHistory(string sBackupTaskConfigId)
    {
      // An empty log view stands in for task history, which this proxy does not hold.
      return new BackupLogView();
    }

    public List<string> GetLocalBackupArrayNames(out bool bServerInstalled)
    {
      bServerInstalled = false;
      return new List<string>();
    }

    public byte[] GetCompressedBackupLogFile(string sBackupTaskConfigId, string sBackupLogID)
    {
      FunctionNotAvailable();
      return null;
    }

    public bool TestNetworkConfiguration(BackupTaskConfiguration taskConfig)
    {
      FunctionNotAvailable();
      return false;
    }

    public ClientProperties GetClientProperties()
    {
      return clientProps;
    }

    public bool ActivateTrial()
    {
      FunctionNotAvailable();
      return false;
    }

    public bool ActivateLicense(string sLicenseKey)
    {
      FunctionNotAvailable();
      return false;
    }

    public DateTime GetTaskPausedTime(string sBackupTaskConfigId)
    {
      return DateTimeService.NullDate;
    }

    public void SetTaskPausedTime(string sBackupTaskConfigId, DateTime dt)
    {
      FunctionNotAvailable();
    }

    public bool CreateClientDiagnosticFileSet()
    {
      FunctionNotAvailable();
      return false;
    }

    public bool ClusterClearBackupStateForSharedVolume(string sVolumePathName)
    {
      FunctionNotAvailable();
      return false;
    }

    public Torroto.Core.Services.EmailTestResult SendTestEmail(Torroto.Core.Backup.NotificationConfiguration notificationConfig)
    {
      // Reports the not-available text through the result's ErrorText instead of showing a dialog.
      return new EmailTestResult()
      {
        ErrorText = c_sFunctionNotAvailable,
        Result = false
      };
    }

    public string GetActivationRequest(string sLicenseKey)
    {
      FunctionNotAvailable();
      return string.Empty;
    }

    public bool ManualActivate(string sActivationResponse)
    {
      FunctionNotAvailable();
      return false;
    }

    public string GetKey()
    {
      // Sets the TextService key to the package key on each call, then returns that same key.
      Torroto.Core.Services.TextService.SetKey(sKey);
      return sKey;
    }

    public bool TestMyTorroto(string sCustomerID, string sPassword)
    {
      FunctionNotAvailable();
      return false;
    }

    public void ResetLiveBackup(string sTaskID)
    {
      FunctionNotAvailable();
    }

    public bool StartCloudRestore(string sBackupTaskConfigId, CloudRestoreConfiguration cloudRestoreConfig, out string sErrorMessage)
    {
      // Failure is reported through the out message and the false return, without a dialog.
      sErrorMessage = c_sFunctionNotAvailable;
      return false;
    }

    public void SetCloudRestoreVerify(string sBackupTaskConfigId, bool bVerify)
    {
      FunctionNotAvailable();
    }

    public CloudRestoreConfiguration GetCloudRestoreConfig(ClientConfiguration clientConfig, string sBackupTaskConfigId)
    {
      // Returns null, so callers must handle a missing restore configuration.
      return null;
    }

    public HostProperties GetCloudHostProperties()
    {
      // Host details come from the cloud common HostService, not from the edit package; the save
      // path builds its URL from them.
      return Torroto.Cloud.Common.Services.HostService.GetHost();
    }

    public bool CloudNetworkTest(ClientConfiguration clientConfig, BackupTaskConfiguration taskConfig)
    {
      FunctionNotAvailable();
      return false;
    }

    public HyperVConfiguration GetHyperVConfiguration()
    {
      // When the field is null, an empty configuration with an empty VM list is created once and
      // cached, so callers can enumerate VirtualMachines without a null check.
      if (hypervConfig == null)
      {
        hypervConfig = new HyperVConfiguration();
        hypervConfig.VirtualMachines = new List<VirtualMachineInfo>();
      }
      return hypervConfig;
    }

    public SpeedTestOutput AppSpeedTest(SpeedTestInput input, ClientConfiguration clientConfig, BackupTaskConfiguration taskConfig)
    {
      FunctionNotAvailable();
      return new SpeedTestOutput();
    }

    public bool ActivateCloudLicense(ClientConfiguration clientConfig)
    {
      FunctionNotAvailable();
      return false;
    }

    public bool StartNewRemoteProxySession(BackupTaskConfiguration taskConfig, CloudRestoreConfiguration restoreConfig, out string sErrorMessage)
    {
      sErrorMessage = c_sFunctionNotAvailable;
      return false;
    }

    public void StopRemoteProxySession(string sTaskID)
    {
      FunctionNotAvailable();
    }

    public BrowseProxyVolumeOutput BrowseRemoteProxy(BrowseProxyVolumeInput input)
    {
      // Browse and statistics queries return empty objects rather than showing the error dialog.
      return new BrowseProxyVolumeOutput();
    }

    public DifferentialCloudRestoreStatistics GetCloudRestoreStatistics(string sBackupTaskConfigId)
    {
      return new DifferentialCloudRestoreStatistics();
    }

    public Core.ManagementServices.BrowseInformation GetBrowseInformation(string sPath)
    {
      return new Core.ManagementServices.BrowseInformation();
    }

    public Core.ManagementServices.BrowseInformation GetVolumeInformation()
    {
      return new Core.ManagementServices.BrowseInformation();
    }

    #endregion

    #region ISystemLogManagementService Members

    public SystemLogView GetSystemLog(string sObjectID, SystemLogEntryTypeEnum? enLogType, int iPage, int iNumRecords)
    {
      // Records is set to an empty list so callers can iterate it without a null check.
      return new  SystemLogView() {
        Records = new List<SystemLogViewItem>()
      };
    }

    #endregion

    #region IManagementServiceBase Members

    public bool TestConnection()
    {
      FunctionNotAvailable();
      return false;
    }

    #endregion

    #region IConsoleMessageService Members

    public GetConsoleMessagesOutput GetConsoleMessages(GetConsoleMessagesInput input)
    {
      return new GetConsoleMessagesOutput()
      {
        Messages = new List<ConsoleMessage>()
      };
    }

    /// <summary>
    /// There is nothing to dismiss, because GetConsoleMessages here returns no messages.
    /// </summary>
    public void DismissMessage(string sMessageID)
    {
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// The class holds no connection or unmanaged resource, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion

    private void SaveClientConfigurationEditPackage(ClientConfigurationEditPackage input, out bool bException, out string sExceptionMessage)
    {
      bException = false;
      sExceptionMessage = string.Empty;
      // Host lookup and serialization run before the try block, so failures there propagate as
      // exceptions instead of setting the out parameters.
      HostProperties hostInfo = GetCloudHostProperties();
      // The whole package, not just the configuration, is posted as XML to SaveClientEditPackage
      // under the host URL.
      string sUrl = hostInfo.Url + "/TorrotoCloudConsole/SaveClientEditPackage";
      string sXml = Torroto.Cloud.Common.Services.XmlService.ObjectToXml(input);
      byte[] data = Torroto.Cloud.Common.Services.TextService.GetBytes(sXml);

      try
      {
        WebRequest request = WebRequest.Create(sUrl);
        request.Method = "POST";
        // ContentLength must be set before GetRequestStream, and it uses the encoded byte count,
        // not the string length.
        request.ContentLength = data.Length;
        using (Stream stream = request.GetRequestStream())
        {
          stream.Write(data, 0, data.Length);
          stream.Flush();
        }
        // GetResponse sends the request and throws WebException on an HTTP error status; the body
        // is never read, only closed.
        request.GetResponse().Close();
      }
      catch (WebException webex)
      {
        bException = true;
        // The server can explain a failure in an error-msg header; without a response or without
        // that header, a generic message is used.
        if (webex.Response != null && webex.Response.Headers["error-msg"] != null)
        {
          sExceptionMessage = webex.Response.Headers["error-msg"];
        }
        else
        {
          sExceptionMessage = "An unknown error has occurred.";
        }
        // Closing the error response releases its connection.
        if (webex.Response != null) webex.Response.Close();
      }
      catch (Exception)
      {
        // Any failure that is not a WebException also gets the generic message.
        bException = true;
        sExceptionMessage = "An unknown error has occurred.";
      }
    }

    public Core.ManagementServices.ApplyCloudSettingsOutput ApplyCloudSettings(Core.Backup.CloudConfiguration cloudConfig)
    {
      FunctionNotAvailable();
      return new Core.ManagementServices.ApplyCloudSettingsOutput();
    }
  }
}
