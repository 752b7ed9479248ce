using System;
using System.Collections.Generic;

namespace Torroto.Core.ManagementServices
{
    /// <summary>
    /// A file held in a backup array, as listed on the server console.
    /// </summary>
    public class ArrayFileItem
    {
        public string ID { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The client server the file comes from.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Set once the console has removed the file or its records from the array.
        /// </summary>
        public bool DeletedFromArray { get; set; }

        /// <summary>
        /// The source file was deleted; the array keeps it since DeletedDate.
        /// </summary>
        public bool FileDeleted { get; set; }

        public DateTime DeletedDate { get; set; }

        public bool UpdatesSuspended { get; set; }

        /// <summary>
        /// The stored versions of the file, which the console can rebuild.
        /// </summary>
        public List<VersionItem> Versions { get; set; }

        public override string ToString()
        {
            return Path;
        }
    }
}
