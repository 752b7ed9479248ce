/*
 * Groups many per-file hash inputs into one list so they travel as a batch.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    public class CompareHashesBatchInput
    {
        public List<ClientFileHashInput> HashInputs { get; set; }
    }
}
