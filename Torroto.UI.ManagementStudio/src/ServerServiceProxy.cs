/*
 * Forwards the server console's management, browse, system-log and cloud calls to the remote
 * service held in the inherited service field, and guards most of them with the inherited
 * CheckConnected. Each wrapper has its own fallback. Some return null, some a new empty object,
 * some false or an idle status, so a caller cannot always tell a lost connection from a real empty
 * answer. GetKey pushes the server's key into the shared TextService, and the configuration load
 * and save call it first. SuspendUpdates and ResetFileServers call the service without any
 * connection check. Status text reaches AppWindow only through SetStatusError, and several methods
 * never call it.
 */
using System;
using System.Collections.Generic;
using Torroto.Core.ManagementServices;
using Torroto.Core.Backup;
using Torroto.Core.Task;
using System.ServiceModel;
using Torroto.Core.Constants;
using Torroto.Core.Services;
using Torroto.Core.ManagementServices.Server;
using Torroto.Core.Exceptions;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Live proxy to the server's management service; each call checks the connection, routes
    /// failures to ExceptionHandler and returns a default instead of throwing.
    /// </summary>
    public class ServerServiceProxy : ProxyBase<Torroto.Core.ManagementServices.IServerManagementService>, IServerManagementService, IFileSystemBrowseService, ISystemLogManagementService, ICloudFunctions
    {
        /// <summary>
        /// The fixed service name "ServerManagement" and the address, port and password strings are
        /// handed to ProxyBase unchanged; this constructor adds no state of its own.
        /// </summary>
        public ServerServiceProxy(string sAddress, string sPort, string sPassword)
            : base("ServerManagement", sAddress, sPort, sPassword)
        { }

        #region IServerManagementService Members

        public ServerConfiguration GetServerConfiguration()
        {
            // Null is returned both when CheckConnected is false and when the call throws. Unlike
            // most wrappers here, neither case sets status bar text.
            ServerConfiguration config = null;

            try
            {
                if (CheckConnected())
                {
                    // Fetched first so the text service has the server's key before the config is
                    // read or saved.
                    this.GetKey();
                    // GetKey runs its own CheckConnected before this line, so the connection is
                    // checked twice on this path. The key it returns is discarded here.
                    config = this.service.GetServerConfiguration();

                    //make sure cloud config is there
                    if (config.CloudConfig == null) config.CloudConfig = new CloudConfiguration();
                    // The loaded copy is one revision ahead of the server's, matching what the
                    // next save writes.
                    config.RevisionNumber++;
                }
            }
            catch (Exception ex)
            {
                // A failed load returns null; callers must check before use.
                ExceptionHandler.HandleException(ex, false);
            }

            return config;
        }

        public void SaveServerConfiguration(ServerConfiguration config, out bool bException, out string sExceptionMessage)
        {
            // These values are all a caller gets when CheckConnected is false, because nothing
            // below changes them. A not-connected save therefore reports no exception and an empty
            // message even though nothing was sent.
            bException = false;
            sExceptionMessage = string.Empty;
            try
            {
                if (CheckConnected())
                {
                    this.GetKey();
                    // The service's own out values are passed straight through, so a server-side
                    // failure arrives as bException true without any exception being raised here.
                    this.service.SaveServerConfiguration(config, out bException, out sExceptionMessage);
                    
                    // Only a successful save advances the local revision, keeping it ahead of the
                    // stored one for the next save.
                    if (!bException)
                    {
                        // Example: a config loaded at revision 6 is saved as 6 and then held
                        // locally as 7. A failed save leaves it at 6, so a retry sends the same
                        // number.
                        config.RevisionNumber++;
                    }

                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error saving configuration");
                // The caller gets the exception's text in sExceptionMessage alongside the flag, so
                // it can report the failure without catching anything itself.
                bException = true; sExceptionMessage = Core.Exceptions.ExceptionHandler.GetExceptionString(ex);
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
        }

        public TaskStatus GetArrayStatus(string sArrayID)
        {
            // IdleStatus is the fallback both when not connected and after an error, so a dropped
            // connection reads the same as an idle array.
            TaskStatus ts = TaskStatus.IdleStatus;

            try
            {
                if (CheckConnected())
                {
                    ts = this.service.GetArrayStatus(sArrayID);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving array status");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return ts;
        }

        public ArrayFileItem GetArrayFile(string sArrayID, string sFileID)
        {
            // Null is the fallback here, whereas DeletePreviousVersion and ResetFileServer fall
            // back to a new, empty ArrayFileItem.
            ArrayFileItem result = null;

            try
            {
                if (CheckConnected())
                {
                    result = this.service.GetArrayFile(sArrayID, sFileID);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving file data");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }


        public ArrayFileView GetArrayFiles(string sArrayID, string sFilter, int iPageSize, int iPageNumber)
        {
            // On failure or no connection the empty view is returned, so callers never get null
            // here.
            ArrayFileView result = new ArrayFileView();

            try
            {
                if (CheckConnected())
                {
                    result = this.service.GetArrayFiles(sArrayID, sFilter, iPageSize, iPageNumber);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving file data");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }

        public ArrayFileItem DeletePreviousVersion(string sArrayID, string sFileID, bool bAllVersions = false)
        {
            // A failure or missing connection yields a new ArrayFileItem with default fields
            // rather than null, so callers cannot rely on null to detect that nothing was deleted.
            ArrayFileItem result = new ArrayFileItem();

            try
            {
                if (CheckConnected())
                {
                    result = this.service.DeletePreviousVersion(sArrayID, sFileID, bAllVersions);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error deleting previous version(s)");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }

        public ArrayFileItem ResetFileServer(string sArrayID, string sFileID)
        {
            // Same fallback as DeletePreviousVersion: an empty item, not null, whenever the
            // service is not reached.
            ArrayFileItem result = new ArrayFileItem();

            try
            {
                if (CheckConnected())
                {
                    result = this.service.ResetFileServer(sArrayID, sFileID);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error resetting file owner");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }

        public bool DeleteFile(string sArrayID, string sFileID, bool bRecordsOnly = false)
        {
            // False covers three cases alike: not connected, an exception, and the service itself
            // answering false.
            bool bRet = false;

            try
            {
                if (CheckConnected())
                {
                    bRet = this.service.DeleteFile(sArrayID, sFileID, bRecordsOnly);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error deleting file data");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return bRet;
        }

        public bool BuildVersion(RewindInput input)
        {
            // As with DeleteFile, false means either that the build was not started by the service
            // or that the service was never reached.
            bool bBuilding = false;
            
            try
            {
                if (CheckConnected())
                {
                    bBuilding = this.service.BuildVersion(input);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error building version");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }

            return bBuilding;
        }

        public TaskStatus GetRewindStatus(string sFileID)
        {
            TaskStatus ts = TaskStatus.IdleStatus;

            try
            {
                if (CheckConnected())
                {
                    ts = this.service.GetRewindStatus(sFileID);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving rewind status");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return ts;
        }

        /// <summary>
        /// Nothing is returned, so a caller cannot tell whether the abort reached the server. Only
        /// the status bar text shows a failure.
        /// </summary>
        public void AbortRewind(string sFileID)
        {
            try
            {
                if (CheckConnected())
                {
                    this.service.AbortRewind(sFileID);
                }
            }
            catch(Exception ex)
            {
                SetStatusError("Error aborting rewind");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
        }

        public bool ServerMaintenanceIsRunning()
        {
            // False is returned when the state is unknown, and no status text is set, so an
            // unreachable server looks like one with no maintenance running.
            bool result = false;

            try
            {
                if (CheckConnected())
                {
                    result = this.service.ServerMaintenanceIsRunning();
                }
            }
            catch (Exception ex)
            {
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }

            return result;
        }

        /// <summary>
        /// Only a thrown error is reported. When CheckConnected is false, the trigger is skipped
        /// silently.
        /// </summary>
        public void TriggerServerMaintenance()
        {
            try
            {
                if (CheckConnected())
                {
                    this.service.TriggerServerMaintenance();
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error triggering server maintenance");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
        }

        public FileStatusPackage GetFileStatusPackage(string sArrayID, string sFileID)
        {
            // The fallback is a new FileStatusPackage with default fields, returned when not
            // connected or after an error.
            FileStatusPackage fsp = new FileStatusPackage();

            try
            {
                if (CheckConnected())
                {
                    fsp = this.service.GetFileStatusPackage(sArrayID, sFileID);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving file status");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return fsp;
        }
        #endregion

        #region IServerManagementService Members


        public List<Core.Services.CertificateItem> GetCertificates()
        {
            List<Core.Services.CertificateItem> result = new List<Core.Services.CertificateItem>();

            try
            {
                if (CheckConnected())
                {
                    // Returns the service's list as is; the empty list is only used when not
                    // connected or on error.
                    return this.service.GetCertificates();
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving certificate information");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }
        #endregion
        
        #region IServerManagementService Members

        public List<BackupArrayViewItem> GetAllArrayViewItems()
        {
            // The service's list is returned as is on success. The empty list is only the
            // not-connected or error result.
            List<BackupArrayViewItem> result = new List<BackupArrayViewItem>();

            try
            {
                if (CheckConnected())
                {
                    return this.service.GetAllArrayViewItems();
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving array information");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }
        #endregion

        #region IServerManagementService Members
        public Core.ManagementServices.BrowseInformation GetBrowseInformation(string sPath)
        {

            // The fallback is a new BrowseInformation with only its default field values. No Error
            // flag or ErrorDetail is set, unlike the cloud proxy's version of this call, so the
            // browser sees a plain empty listing.
            Core.ManagementServices.BrowseInformation result = new Core.ManagementServices.BrowseInformation();

            try
            {
                if (CheckConnected())
                {
                    return service.GetBrowseInformation(sPath);
                }
            }

            catch (Exception ex)
            {
                SetStatusError("Error retrieving file data");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }

        public Core.ManagementServices.BrowseInformation GetVolumeInformation()
        {
            // Same fallback as GetBrowseInformation: an empty object with default fields and no
            // error detail.
            Core.ManagementServices.BrowseInformation result = new Core.ManagementServices.BrowseInformation();

            try
            {
                if (CheckConnected())
                {
                    return service.GetVolumeInformation();
                }
            }

            catch (Exception ex)
            {
                SetStatusError("Error retrieving file data");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;

        }
        #endregion

        #region ISystemLogManagementService Members

        public Core.ManagementServices.SystemLogView GetSystemLog(string sObjectID, SystemLogEntryTypeEnum? enLogType, int iPage, int iNumRecords)
        {
            // The fallback's Records list is not assigned here, so whether it is null depends on
            // SystemLogView's own defaults.
            Core.ManagementServices.SystemLogView result = new Core.ManagementServices.SystemLogView();

            try
            {
                if (CheckConnected())
                {
                    return service.GetSystemLog(sObjectID, enLogType, iPage, iNumRecords);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving activity log data");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;

        }

        #endregion

        #region IServerManagementService Members

        public void SuspendUpdates(string sArrayID, string sPath, int iPauseMinutes)
        {
            try
            {
                // Unlike the other calls this goes straight to the service without CheckConnected,
                // so a closed channel surfaces as an exception handled below.
                service.SuspendUpdates(sArrayID, sPath, iPauseMinutes);
            }

            catch (Exception ex)
            {
                SetStatusError("Error pausing live updates");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
        }

        #endregion

        #region IServerManagementService Members


        /// <summary>
        /// Like SuspendUpdates, this skips CheckConnected. The call is made on whatever channel
        /// service currently holds, and any failure of that channel lands in the catch below.
        /// </summary>
        public void ResetFileServers(string sArrayID)
        {
            try
            {
                service.ResetFileServers(sArrayID);
            }

            catch (Exception ex)
            {
                SetStatusError("Error resetting file owners");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
        }

        #endregion

        #region IServerManagementService Members

        public ArrayStateInformation GetArrayStateInformation(string sArrayID)
        {
            // The fallback's TaskStates is not assigned, so it carries whatever default
            // ArrayStateInformation gives it.
            ArrayStateInformation result = new ArrayStateInformation();
            try
            {
                if (CheckConnected())
                {
                    return this.service.GetArrayStateInformation(sArrayID);
                }
            }
            catch (Exception ex)
            {
                SetStatusError("Error retrieving array status");
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return result;
        }

        #endregion

        #region IServerManagementService Members


        public ServerProperties GetServerProperties()
        {
            ServerProperties prop = null;
            try
            {
                if (CheckConnected())
                {
                    prop = this.service.GetServerProperties();
                }
            }
            catch (Exception ex)
            {
                // Only an exception yields empty properties; no connection still returns null.
                prop = new ServerProperties();
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return prop;
        }


        #endregion

        #region IServerManagementService Members


        public string GetKey()
        {
            // Empty string when not connected or on error. In those cases TextService.SetKey is
            // not called, so any key set earlier stays in effect.
            string sKey = string.Empty;
            try
            {
                if (CheckConnected())
                {
                    sKey = this.service.GetKey();
                    // The key is pushed into the shared text service so later text handling uses
                    // the server's key.
                    Core.Services.TextService.SetKey(sKey);
                }
            }
            catch (Exception ex)
            {
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return sKey;
        }

        public bool CreateServerDiagnosticFileSet()
        {
            // False covers both an unreachable server and a failed creation. No status text is set
            // for either.
            bool bRet = false;
            try
            {
                if (CheckConnected())
                {
                    bRet = this.service.CreateServerDiagnosticFileSet();
                }
            }
            catch (Exception ex)
            {
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }
            return bRet;
        }

        #endregion

        #region IServerManagementService Members


        public Core.Services.EmailTestResult SendTestEmail(NotificationConfiguration notificationConfig)
        {
            // Stays null when not connected; only an exception produces a failed result with the
            // error text.
            Core.Services.EmailTestResult result = null;
            try
            {
                if (CheckConnected())
                {
                    result = this.service.SendTestEmail(notificationConfig);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, false);
                
                //notify user that the connection and/or test failed
                result = new Core.Services.EmailTestResult();
                result.Result = false;
                result.ErrorText = ExceptionHandler.GetExceptionString(ex);
            }
            return result;
        }

        #endregion

        #region IServerManagementService Members

        public bool TestMyTorroto(string sCustomerID, string sPassword)
        {
            // A rejected login and a failed call both return false. Only the exception path is
            // passed to ExceptionHandler.
            bool bSuccess = false;

            try
            {
                if (CheckConnected())
                {
                    bSuccess = this.service.TestMyTorroto(sCustomerID, sPassword);
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                Core.Exceptions.ExceptionHandler.HandleException(ex, false);
            }

            return bSuccess;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only acts when an app window is attached.
        /// </summary>
        private void SetStatusError(string sError)
        {
            if (AppWindow != null)
            {
                 AppWindow.SetStatusError(sError);
            }
        }

        #endregion

        /// <summary>
        /// Unlike the configuration calls, this does not fetch the key first.
        /// </summary>
        public ApplyCloudSettingsOutput ApplyCloudSettings(CloudConfiguration cloudConfig)
        {
            ApplyCloudSettingsOutput result = null;
            try
            {
                if (CheckConnected())
                {
                    result = service.ApplyCloudSettings(cloudConfig);
                }
            }
            catch (Exception ex)
            {
                Torroto.Core.Exceptions.ExceptionHandler.HandleException(ex, false);
                // An exception yields an empty output, while no connection returns null.
                result = new ApplyCloudSettingsOutput();
            }
            return result;
        }
    }
}
