/*
 * WCF contract of the client service. The management studio calls it for configuration, backup,
 * verify and restore runs, task status and history, licensing, diagnostics, cloud restores and
 * remote proxy browsing. Tasks are named throughout by their configuration ID string. The progress
 * of triggered work is read back through the matching Get...Status call, the way TaskRestore
 * follows TriggerRestore with GetRestoreStatus.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Services;
using Torroto.Core.Backup;
using Torroto.Core.Backup.Cloud;
using Torroto.Core.Backup.Configuration;
using Torroto.Core.ManagementServices.Client;
using Torroto.Core.Services.HyperV;
using Torroto.Core.Task;
using Torroto.Core.Services;

namespace Torroto.Core.ManagementServices
{
    /// <summary>
    /// The client service's management contract. The base contracts are inherited so one channel
    /// serves the file browser, the system log, console messages and the cloud settings.
    /// </summary>
    [ServiceContract]
    public interface IClientManagementService : IManagementServiceBase, IFileSystemBrowseService, ISystemLogManagementService, IConsoleMessageService, ICloudFunctions
    {
        [OperationContract]
        ClientConfiguration GetClientConfiguration();

        /// <summary>
        /// The out parameters report a failed save, so the caller checks bException and shows
        /// sExceptionMessage.
        /// </summary>
        [OperationContract]
        void SaveClientConfiguration(ClientConfiguration config, out bool bException, out string sExceptionMessage);

        [OperationContract]
        void TriggerBackup(string sBackupTaskConfigId);

        [OperationContract]
        void TriggerVerify(string sBackupTaskConfigId);

        /// <summary>
        /// TaskRestore treats false as a restore that could not be started.
        /// </summary>
        [OperationContract]
        bool TriggerRestore(RestoreTaskConfiguration restoreConfig);

        [OperationContract]
        void AbortBackup(string sBackupTaskConfigId);

        [OperationContract]
        void AbortRestore(string sBackupTaskConfigId);

        [OperationContract]
        void PauseBackup(string sBackupTaskConfigId);

        [OperationContract]
        TaskStatus GetBackupStatus(string sBackupTaskConfigId);

        [OperationContract]
        TaskStatus GetLiveBackupStatus(string sBackupTaskConfigId);

        /// <summary>
        /// TaskRestore polls this for the running restore and shows the returned TaskStatus.
        /// </summary>
        [OperationContract]
        TaskStatus GetRestoreStatus(string sBackupTaskConfigId);

        [OperationContract]
        List<BackupTaskViewItem> GetAllBackupTaskItems();

        [OperationContract]
        BackupLogView GetBackupTaskHistory(string sBackupTaskConfigId);

        [OperationContract]
        byte[] GetCompressedBackupLogFile(string sBackupTaskConfigId, string sBackupLogID);

        /// <summary>
        /// bServerInstalled comes back in the same reply as the list of names.
        /// </summary>
        [OperationContract]
        List<string> GetLocalBackupArrayNames(out bool bServerInstalled);

        [OperationContract]
        bool TestNetworkConfiguration(BackupTaskConfiguration taskConfig);

        [OperationContract]
        ClientProperties GetClientProperties();

        [OperationContract]
        bool ActivateTrial();

        [OperationContract]
        bool ActivateLicense(string sLicenseKey);

        /// <summary>
        /// Pairs with SetTaskPausedTime. DateTimeService.IsNullDate tells the no-date value apart.
        /// </summary>
        [OperationContract]
        DateTime GetTaskPausedTime(string sBackupTaskConfigId);

        [OperationContract]
        void SetTaskPausedTime(string sBackupTaskConfigId, DateTime dt);

        [OperationContract]
        bool CreateClientDiagnosticFileSet();

        [OperationContract]
        bool ClusterClearBackupStateForSharedVolume(string sVolumePathName);

        [OperationContract]
        EmailTestResult SendTestEmail(NotificationConfiguration notificationConfig);

        /// <summary>
        /// First half of manual activation. ManualActivate later takes the response text to this
        /// request.
        /// </summary>
        [OperationContract]
        string GetActivationRequest(string sLicenseKey);

        [OperationContract]
        bool ManualActivate(string sActivationResponse);

        [OperationContract]
        string GetKey();

        [OperationContract]
        bool TestMyTorroto(string sCustomerID, string sPassword);

        [OperationContract]
        void ResetLiveBackup(string sTaskID);

        /// <summary>
        /// The bool gives the outcome, and sErrorMessage carries text back alongside it.
        /// </summary>
        [OperationContract]
        bool StartCloudRestore(string sBackupTaskConfigId, CloudRestoreConfiguration cloudRestoreConfig, out string sErrorMessage);

        [OperationContract]
        void SetCloudRestoreVerify(string sBackupTaskConfigId, bool bVerify);

        /// <summary>
        /// Like CloudNetworkTest, AppSpeedTest and ActivateCloudLicense, this takes the
        /// configuration as an argument, so the caller chooses which settings are used.
        /// CloudSpeedTestDialog, for example, passes ClientWindow.ClientConfig.
        /// </summary>
        [OperationContract]
        CloudRestoreConfiguration GetCloudRestoreConfig(ClientConfiguration clientConfig, string sBackupTaskConfigId);

        [OperationContract]
        HostProperties GetCloudHostProperties();

        [OperationContract]
        bool CloudNetworkTest(ClientConfiguration clientConfig, BackupTaskConfiguration taskConfig);

        [OperationContract]
        HyperVConfiguration GetHyperVConfiguration();

        [OperationContract]
        SpeedTestOutput AppSpeedTest(SpeedTestInput input, ClientConfiguration clientConfig, BackupTaskConfiguration taskConfig);

        [OperationContract]
        bool ActivateCloudLicense(ClientConfiguration clientConfig);

        /// <summary>
        /// Opens a proxy session for a task. BrowseRemoteProxy lists paths through it, and
        /// StopRemoteProxySession ends it by the task's ID.
        /// </summary>
        [OperationContract]
        bool StartNewRemoteProxySession(BackupTaskConfiguration taskConfig, CloudRestoreConfiguration restoreConfig, out string sErrorMessage);

        [OperationContract]
        void StopRemoteProxySession(string sTaskID);

        [OperationContract]
        BrowseProxyVolumeOutput BrowseRemoteProxy(BrowseProxyVolumeInput input);

        [OperationContract]
        DifferentialCloudRestoreStatistics GetCloudRestoreStatistics(string sBackupTaskConfigId);
    }
}
