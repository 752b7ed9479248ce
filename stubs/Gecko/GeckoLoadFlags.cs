// Stand-in for Gecko.GeckoLoadFlags (GeckoFX's nsIWebNavigation load flags): the flags this
// project passes to Navigate.
using System;

namespace Gecko
{
    [Flags]
    public enum GeckoLoadFlags
    {
        BypassHistory = 0x40,
        BypassCache = 0x100
    }
}
