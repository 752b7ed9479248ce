using System.Collections.Generic;

namespace Torroto.Core.ManagementServices
{
    public class ArrayFileView
    {
        public string Filter { get; set; }

        /// <summary>
        /// Files asked for per page; the console has no page size input, so a new view asks for 100.
        /// </summary>
        public int PageSize { get; set; } = 100;

        public int PageNumber { get; set; }

        public List<ArrayFileItem> Files { get; set; } = new List<ArrayFileItem>();
    }
}
