/*
 * Adds nothing to the result, message and exception fields it inherits.
 */
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    public class CreateFoldersOutput : BaseOutputWithException
    {
    }
}
