/*
 * Returns a list of per-file hash comparison results together with the inherited result and
 * exception fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    public class CompareHashesBatchOutput : BaseOutputWithException
    {
        public List<ClientFileHashOutput> HashOutputs { get; set; }
    }
}
