/*
 * Adds an activation string to the inherited result, message and exception fields.
 */
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    public class ActivateClientOutput : BaseOutputWithException
    {
        public string ActivationString { get; set; }
    }
}
