/*
 * Carries a list of FileBlockInput items so that several blocks travel in one input.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    public class StoreBlocksBatchInput
    {
        public List<FileBlockInput> FileBlockData { get; set; }
    }
}
