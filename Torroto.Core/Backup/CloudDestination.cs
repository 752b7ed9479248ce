using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// The Torroto Cloud array a task backs up to.
    /// </summary>
    [Serializable]
    public class CloudDestination
    {
        public string ArrayName { get; set; }

        public string ArrayEncryptPassword { get; set; }
    }
}
