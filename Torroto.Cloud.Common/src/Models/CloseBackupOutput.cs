/*
 * Returns a session ID alongside the inherited result and exception fields.
 */
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    public class CloseBackupOutput : BaseOutputWithException
    {
        public string SessionID { get; set; }
    }
}
