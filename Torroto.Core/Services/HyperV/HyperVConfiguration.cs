using System.Collections.Generic;

namespace Torroto.Core.Services.HyperV
{
    /// <summary>
    /// The Hyper-V virtual machines on a client.
    /// </summary>
    public class HyperVConfiguration
    {
        public List<VirtualMachineInfo> VirtualMachines { get; set; }
    }
}
