/*
 * Returns a list of per-file results together with the inherited result and exception fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    [Serializable()]
    public class SetBackupFilesBatchOutput : BaseOutputWithException
    {
        public List<SetBackupFileResult> FileResults { get; set; }
    }
}
