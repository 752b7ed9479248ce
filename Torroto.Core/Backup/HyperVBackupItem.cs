using System;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// A Hyper-V virtual machine chosen for backup.
    /// </summary>
    [Serializable]
    public class HyperVBackupItem
    {
        public string VirtualMachineID { get; set; }

        public string VirtualMachineName { get; set; }

        public override string ToString()
        {
            return VirtualMachineName;
        }
    }
}
