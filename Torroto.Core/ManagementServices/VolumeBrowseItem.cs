/*
 * A volume in a browse reply, known only by its name.
 */
namespace Torroto.Core.ManagementServices
{
    public class VolumeBrowseItem
    {
        public string Name { get; set; }
    }
}
