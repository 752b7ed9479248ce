/*
 * Sends one session ID with a list of per-file requests so that many files are handled together.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    [Serializable()]
    public class SetBackupFilesBatchInput
    {
        public string SessionID { get; set; }

        public List<SetBackupFileInput> FileRequests { get; set; }
    }
}
