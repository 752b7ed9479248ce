/*
 * WCF contract of the server service. It covers configuration, array status, file listing and file
 * maintenance inside arrays, rewinding a file to an earlier version, maintenance runs,
 * certificates, licensing and support calls. Arrays are named by an ID string, and files inside an
 * array by a file ID.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices.Server;
using Torroto.Core.Services;
using Torroto.Core.Task;

namespace Torroto.Core.ManagementServices
{
    /// <summary>
    /// The server service's management contract; the base contracts are inherited as for the
    /// client, without console messages.
    /// </summary>
    [ServiceContract]
    public interface IServerManagementService : IManagementServiceBase, IFileSystemBrowseService, ISystemLogManagementService, ICloudFunctions
    {
        [OperationContract]
        ServerConfiguration GetServerConfiguration();

        /// <summary>
        /// Reports a failed save through out parameters, the same way as the client's save.
        /// </summary>
        [OperationContract]
        void SaveServerConfiguration(ServerConfiguration config, out bool bException, out string sExceptionMessage);

        [OperationContract]
        TaskStatus GetArrayStatus(string sArrayID);

        [OperationContract]
        ArrayFileItem GetArrayFile(string sArrayID, string sFileID);

        /// <summary>
        /// Returns one page of the list filtered by sFilter, holding up to iPageSize items for page
        /// iPageNumber.
        /// </summary>
        [OperationContract]
        ArrayFileView GetArrayFiles(string sArrayID, string sFilter, int iPageSize, int iPageNumber);

        [OperationContract]
        ArrayFileItem DeletePreviousVersion(string sArrayID, string sFileID, bool bAllVersions);

        [OperationContract]
        ArrayFileItem ResetFileServer(string sArrayID, string sFileID);

        [OperationContract]
        bool DeleteFile(string sArrayID, string sFileID, bool bRecordsOnly);

        /// <summary>
        /// A rewind starts from a full RewindInput, but GetRewindStatus and AbortRewind find it by
        /// file ID alone.
        /// </summary>
        [OperationContract]
        bool BuildVersion(RewindInput input);

        [OperationContract]
        TaskStatus GetRewindStatus(string sFileID);

        [OperationContract]
        void AbortRewind(string sFileID);

        /// <summary>
        /// Pairs with TriggerServerMaintenance: this call reports whether a run is in progress, and
        /// that one starts a run.
        /// </summary>
        [OperationContract]
        bool ServerMaintenanceIsRunning();

        [OperationContract]
        void TriggerServerMaintenance();

        /// <summary>
        /// A single reply that carries a file's rewind state together with its user pause flag.
        /// </summary>
        [OperationContract]
        FileStatusPackage GetFileStatusPackage(string sArrayID, string sFileID);

        [OperationContract]
        List<CertificateItem> GetCertificates();

        [OperationContract]
        List<BackupArrayViewItem> GetAllArrayViewItems();

        /// <summary>
        /// iPauseMinutes -1 resumes updates.
        /// </summary>
        [OperationContract]
        void SuspendUpdates(string sArrayID, string sPath, int iPauseMinutes);

        [OperationContract]
        void ResetFileServers(string sArrayID);

        [OperationContract]
        ArrayStateInformation GetArrayStateInformation(string sArrayID);

        [OperationContract]
        ServerProperties GetServerProperties();

        [OperationContract]
        string GetKey();

        [OperationContract]
        bool CreateServerDiagnosticFileSet();

        [OperationContract]
        EmailTestResult SendTestEmail(NotificationConfiguration notificationConfig);

        [OperationContract]
        bool TestMyTorroto(string sCustomerID, string sPassword);
    }
}
