using System.Collections.Generic;

namespace Torroto.Core.ManagementServices
{
    public class ArrayFileView
    {
        public string Filter { get; set; }

        public int PageSize { get; set; }

        public int PageNumber { get; set; }

        public List<ArrayFileItem> Files { get; set; } = new List<ArrayFileItem>();
    }
}
