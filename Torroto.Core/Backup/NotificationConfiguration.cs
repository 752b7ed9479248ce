/*
 * E-mail notification settings, serialized with the client or server configuration. The static
 * method supplies the choices a user picks BackupNotificationType from.
 */
using System;
using System.Collections.Generic;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// E-mail notification settings.
    /// </summary>
    [Serializable]
    public class NotificationConfiguration
    {
        public BackupNotificationEnum BackupNotificationType { get; set; }

        public string ToAddress { get; set; }

        public bool AuthenticationRequired { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Builds a new dictionary on every call, so a caller may change it without affecting
        /// others. Each key is the value that gets stored, and its text is what the user sees.
        /// </summary>
        public static Dictionary<BackupNotificationEnum, string> GetBackupNotificationTypeOptions()
        {
            return new Dictionary<BackupNotificationEnum, string>
            {
                { BackupNotificationEnum.None, "No notification" },
                { BackupNotificationEnum.OnError, "Notify on errors" },
                { BackupNotificationEnum.Always, "Always notify" }
            };
        }
    }
}
