/*
 * Serves the server-management, file-browse and system-log interfaces from an edit package when
 * the application runs from the cloud console. The constructor deserializes the server
 * configuration and properties from the package XML, and later reads return those objects from
 * memory. Saving writes the configuration back into the package XML and POSTs the whole package to
 * the cloud host. Most other operations show a not-available error, then return false, empty or
 * idle results, or throw; a few return empty results without any dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;
using Torroto.Core.Task;
using Torroto.Core.ManagementServices.Server;
using System.ServiceModel;
using Torroto.Core.Services;
using Torroto.Core.Exceptions;
using Torroto.Core.Constants;
using Torroto.Core.Network.Proxy;
using Torroto.Cloud.Common.Models;
using System.Net;
using System.IO;
using Serv = Torroto.Cloud.Common.Services;

namespace Torroto.UI.ManagementStudio.Proxies
{
    class ServerCloudProxy : IServerManagementService, IFileSystemBrowseService, ISystemLogManagementService, ICloudFunctions
    {
        /// <summary>
        /// This text serves as the dialog message, the text of thrown exceptions and the error text
        /// put into results.
        /// </summary>
        private const string c_sFunctionNotAvailable = "This function is not available when the application has been launched from the Torroto Cloud Console.";
        private ServerConfiguration serverConfig;
        internal ServerWindow serverWindow;
        private ServerProperties serverProps;
        private ServerConfigurationEditPackage editPackage;
        private string sCloudToken = String.Empty;
        private string sKey = String.Empty;

        /// <summary>
        /// Configuration and properties are read only here, so later changes to the package XML are
        /// not seen by GetServerConfiguration or GetServerProperties.
        /// </summary>
        public ServerCloudProxy(ServerConfigurationEditPackage editPackage)
        {
            this.serverConfig = Core.Services.XmlService.ObjectFromXml<ServerConfiguration>(editPackage.ServerConfigXml);
            this.serverProps = Core.Services.XmlService.ObjectFromXml<ServerProperties>(editPackage.ServerPropertiesXml);
            this.sKey = editPackage.Key;
            this.editPackage = editPackage;
            GetKey();
        }

        #region Cloud
        /// <summary>
        /// Sends the serialized package as the body of a POST to the host's SaveServerEditPackage
        /// address. Success means GetResponse returned without an exception, and that response is
        /// closed at once. Failures come back through the out parameters, not as exceptions. Errors
        /// while getting the host or serializing happen before the try block, so they propagate to
        /// the caller.
        /// </summary>
        private void SaveServerConfigurationEditPackage(ServerConfigurationEditPackage input, out bool bException, out string sExceptionMessage)
        {
            bException = false;
            sExceptionMessage = string.Empty;
            Serv.HostProperties host = Serv.HostService.GetHost();
            string sUrl = host.Url + "/TorrotoCloudConsole/SaveServerEditPackage";
            string sSerializedInput = Serv.XmlService.ObjectToXml(input);
            byte[] requestBytes = Serv.TextService.GetBytes(sSerializedInput);
            
            try
            {
                WebRequest request = WebRequest.Create(sUrl);
                request.Method = "POST";
                // ContentLength must match the byte count written below.
                request.ContentLength = requestBytes.Length;

                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(requestBytes, 0, requestBytes.Length);
                    requestStream.Flush();
                }
                //let WebException handle error for now

                request.GetResponse().Close();
            }
            catch (WebException wex)
            {
                bException = true;

                // When the server's error response carries an error-msg header, its value becomes
                // the message; for example, a 500 response with that header set to "Invalid key"
                // gives "Invalid key". With no response or no header, the generic text is used.
                if (wex.Response != null && wex.Response.Headers["error-msg"] != null)
                {
                    sExceptionMessage = wex.Response.Headers["error-msg"];
                }
                else
                {
                    sExceptionMessage = "An unknown error has occurred.";
                }
                // The error response is closed so its connection is released.
                if (wex.Response != null) wex.Response.Close();
            }
            catch(Exception)
            {
                bException = true;
                sExceptionMessage = "An unknown error has occurred.";
                return;
            }
        }
        #endregion
        
        /// <summary>
        /// Passes serverWindow to ShowError; the constructor does not set this internal field.
        /// </summary>
        private void FunctionNotAvailable()
        {
            UiHelper.ShowError(this.serverWindow, c_sFunctionNotAvailable);
        }

        #region IServerManagementService Members

        public ServerConfiguration GetServerConfiguration()
        {
            return serverConfig;
        }

        /// <summary>
        /// RevisionNumber is raised on the caller's object before it is serialized, so the caller's
        /// object keeps the new number even if the post fails. Only the package XML is replaced;
        /// GetServerConfiguration keeps returning the object read in the constructor.
        /// </summary>
        public void SaveServerConfiguration(ServerConfiguration config, out bool bException, out string sExceptionMessage)
        {
            bException = false;
            sExceptionMessage = string.Empty;
            config.RevisionNumber++;

            editPackage.ServerConfigXml = Serv.XmlService.ObjectToXml(config);

            SaveServerConfigurationEditPackage(editPackage, out bException, out sExceptionMessage);
            
        }

        /// <summary>
        /// No task runs in this mode, so the status is always idle.
        /// </summary>
        public TaskStatus GetArrayStatus(string sArrayID)
        {
            return TaskStatus.IdleStatus;
        }

        public ArrayFileView GetArrayFiles(string sArrayID, string sFilter, int iPageSize, int iPageNumber)
        {
            return new ArrayFileView() { Files = new List<ArrayFileItem>() };
        }
        /// <summary>
        /// Shows the dialog first and then throws, so the caller both sees the message and gets an
        /// exception.
        /// </summary>
        public ArrayFileItem GetArrayFile(string sArrayID, string sFileID)
        {
            FunctionNotAvailable();
            throw new Exception(c_sFunctionNotAvailable);
        }

        public ArrayFileItem DeletePreviousVersion(string sArrayID, string sFileID, bool bAllVersions = false)
        {
            FunctionNotAvailable();
            throw new Exception(c_sFunctionNotAvailable);
        }

        public ArrayFileItem ResetFileServer(string sArrayID, string sFileID)
        {
            FunctionNotAvailable();
            throw new Exception(c_sFunctionNotAvailable);
        }

        /// <summary>
        /// Returns false after the dialog; nothing is deleted.
        /// </summary>
        public bool DeleteFile(string sArrayID, string sFileID, bool bRecordsOnly = false)
        {
            FunctionNotAvailable();
            return false;
        }

        public bool BuildVersion(RewindInput input)
        {
            FunctionNotAvailable();
            return false;
        }

        public TaskStatus GetRewindStatus(string sFileID)
        {
            return TaskStatus.IdleStatus;
        }

        /// <summary>
        /// Throws without showing the dialog.
        /// </summary>
        public void AbortRewind(string sFileID)
        {
            throw new Exception(c_sFunctionNotAvailable);
        }

        public bool ServerMaintenanceIsRunning()
        {
            return false;
        }

        public void TriggerServerMaintenance()
        {
            FunctionNotAvailable();
        }

        public FileStatusPackage GetFileStatusPackage(string sArrayID, string sFileID)
        {
            return new FileStatusPackage();
        }

        #endregion

        #region IServerManagementService Members


        public List<Core.Services.CertificateItem> GetCertificates()
        {
            return new List<Core.Services.CertificateItem>();
        }
        #endregion
        
        #region IServerManagementService Members

        /// <summary>
        /// Builds one view item per array in the in-memory configuration, each marked as neither
        /// new nor deleted and NotStarted; a configuration with two arrays gives two items.
        /// </summary>
        public List<BackupArrayViewItem> GetAllArrayViewItems()
        {
            List<BackupArrayViewItem> result = new List<BackupArrayViewItem>();
            foreach (BackupArrayConfiguration c in this.serverConfig.Arrays)
            {
                result.Add(new BackupArrayViewItem() { ArrayID = c.ID, ArrayName = c.Name, Deleted = false, New = false, State = Core.Task.TaskStateEnum.NotStarted });
            }
            return result;
        }
        #endregion

        #region IServerManagementService Members

        public void SuspendUpdates(string sArrayID, string sServerPath, int iPauseMinutes)
        {
            FunctionNotAvailable();
        }

        #endregion

        #region IServerManagementService Members


        public void ResetFileServers(string sArrayID)
        {
            FunctionNotAvailable();
        }

        #endregion

        #region IServerManagementService Members

        public ArrayStateInformation GetArrayStateInformation(string sArrayID)
        {
            return new ArrayStateInformation() { TaskStates = new List<ArrayTaskState>() };
        }

        #endregion

        #region IServerManagementService Members


        public ServerProperties GetServerProperties()
        {
            return this.serverProps;
        }

        public bool CreateServerDiagnosticFileSet()
        {
            FunctionNotAvailable();
            return false;
        }

        #endregion

        #region IServerManagementService Members


        /// <summary>
        /// No dialog is shown; the result reports failure with the not-available text.
        /// </summary>
        public EmailTestResult SendTestEmail(NotificationConfiguration notificationConfig)
        {
            return new EmailTestResult()
            {
                Result = false,
                ErrorText = c_sFunctionNotAvailable
            };
        }

        #endregion

        #region IServerManagementService Members


        /// <summary>
        /// Returns the key copied from the edit package in the constructor.
        /// </summary>
        public string GetKey()
        {
            return sKey;
        }

        public bool TestMyTorroto(string sCustomerID, string sPassword)
        {
            FunctionNotAvailable();
            return false;
        }

        #endregion

        #region IFileSystemBrowseService Members


        /// <summary>
        /// Returns an error result with empty lists and the requested path echoed back, so browse
        /// views can show the message instead of failing.
        /// </summary>
        public Core.ManagementServices.BrowseInformation GetBrowseInformation(string sPath)
        {
            return new Core.ManagementServices.BrowseInformation()
            {
                Files = new List<Core.Backup.FileItem>(),
                Folders = new List<Core.Backup.FolderItem>(),
                Volumes = new List<VolumeBrowseItem>(),
                Path = sPath,
                Error = true,
                ErrorDetail = c_sFunctionNotAvailable
            };
        }

        public Core.ManagementServices.BrowseInformation GetVolumeInformation()
        {
            return new Core.ManagementServices.BrowseInformation()
            {
                Files = new List<Core.Backup.FileItem>(),
                Folders = new List<Core.Backup.FolderItem>(),
                Volumes = new List<VolumeBrowseItem>(),
                Path = string.Empty,
                Error = true,
                ErrorDetail = c_sFunctionNotAvailable
            };

        }

        #endregion

        #region IServerManagementService Members

        /// <summary>
        /// Returns an empty log whatever the filter or paging arguments.
        /// </summary>
        public SystemLogView GetSystemLog(string sObjectID, SystemLogEntryTypeEnum? enLogType, int iPage, int iNumRecords)
        {
            SystemLogView result = new SystemLogView();
            result.Records = new List<SystemLogViewItem>();
            return result;
        }

        #endregion

        /// <summary>
        /// Shows the not-available dialog but still reports success.
        /// </summary>
        public bool TestConnection()
        {
            FunctionNotAvailable();
            return true;
        }

        /// <summary>
        /// Returns an empty output after the dialog; no settings are applied.
        /// </summary>
        public ApplyCloudSettingsOutput ApplyCloudSettings(CloudConfiguration cloudConfig)
        {
            FunctionNotAvailable();
            return new ApplyCloudSettingsOutput();
        }
    }
}
