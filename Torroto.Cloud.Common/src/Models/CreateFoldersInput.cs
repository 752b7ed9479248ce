/*
 * Carries a list of folder names as strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    public class CreateFoldersInput
    {
        public List<string> Folders { get; set; }
    }
}
