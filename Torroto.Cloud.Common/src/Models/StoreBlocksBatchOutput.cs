/*
 * Returns a list of FileBlockOutput items together with the inherited result and exception fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Cloud.Common.Constants;

namespace Torroto.Cloud.Common.Models
{
    public class StoreBlocksBatchOutput : BaseOutputWithException
    {
        public List<FileBlockOutput> FileBlockResults { get; set; }
    }
}
