/*
 * Fixed English display texts for the console, looked up by key. Prefixes such as Task_ and
 * SenderPhase_ group the texts that belong to one set of states. The table is built once and only
 * read afterwards.
 */
using System.Collections.Generic;

namespace Torroto.Core.Services
{
    /// <summary>
    /// The console's display texts by key.
    /// </summary>
    public static class ResourceService
    {
        /// <summary>
        /// The default comparer is ordinal and case-sensitive, so "task_live" finds nothing. A
        /// duplicate key in this initializer would throw during type initialization, and then every
        /// use of the class would fail.
        /// </summary>
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "ArrayFileUpdatesSuspended", "Updates suspended" },
            { "ArrayFileStatusDeleted", "Deleted" },
            { "BackupResultSuccess", "Success" },
            { "BackupResultErrors", "Completed with errors" },
            { "BackupResultFailed", "Failed" },
            { "BackupRunningStatus", "Running" },
            { "LocalDestination", "Local" },
            { "ServerDestination", "Server" },
            { "CloudDestination", "Torroto Cloud" },
            { "TrialLicense", "Trial" },
            { "FullLicense", "Full" },
            { "NotActivated", "Not activated" },
            { "HeaderLive", "Live" },
            { "HeaderChangeTracking", "Change Tracking" },
            { "SenderPhase_Initializing", "Initializing" },
            { "SenderPhase_Compare", "Comparing" },
            { "SenderPhase_Upload", "Uploading" },
            { "SenderPhase_Finalizing", "Finalizing" },
            { "SenderPhase_Finished", "Finished" },
            { "CurrentFileVersion", "Current version" },
            { "Task_ChangeTracking", "Change tracking" },
            { "Task_Live", "Live" },
            { "Task_Syncing", "Syncing" },
            { "Task_Running", "Running" },
            { "Task_Aborting", "Aborting" },
            { "Task_Finished", "Finished" },
            { "Task_Static", "Idle" },
            { "Task_NotStarted", "Not started" },
            { "Task_Paused", "Paused" }
        };

        /// <summary>
        /// An unknown key is returned as it is.
        /// </summary>
        public static string GetString(string sKey)
        {
            string sText;
            // Falls back to the key itself, for example GetString("Task_Unknown") returns
            // "Task_Unknown". A null key makes TryGetValue throw ArgumentNullException.
            return strings.TryGetValue(sKey, out sText) ? sText : sKey;
        }
    }
}
