/*
 * Pairs a file with its cloud ID and is marked Serializable for binary serialization.
 */
using System;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    [Serializable()]
    public class SetBackupFileInput
    {
        public string File { get; set; }

        public string CloudID { get; set; }
    }
}
