/*
 * Account credentials, held as plain properties inside both the client and the server
 * configuration.
 */
using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// MyTorroto account credentials.
    /// </summary>
    [Serializable]
    public class MyTorrotoConfiguration
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
