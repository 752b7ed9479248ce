namespace Torroto.Core.Services.HyperV
{
    /// <summary>
    /// One Hyper-V virtual machine.
    /// </summary>
    public class VirtualMachineInfo
    {
        public string VmID { get; set; }

        public string Name { get; set; }
    }
}
