/*
 * Holds an exception's type name, message and error log ID as strings.
 */
using System;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    public class ExceptionDetails
    {
        public string Type { get; set; }

        public string Message { get; set; }

        public string ErrorLogID { get; set; }
    }
}
