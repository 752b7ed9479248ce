/*
 * One page of GetSystemLog records. When LastPage is true, no later page follows.
 */
using System.Collections.Generic;

namespace Torroto.Core.ManagementServices
{
    public class SystemLogView
    {
        public List<SystemLogViewItem> Records { get; set; }

        public int Page { get; set; }

        public bool LastPage { get; set; }
    }
}
