/*
 * Holds the result code, message and error log ID that operation outputs share, and builds a
 * readable error text from them, one part per line.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Torroto.Cloud.Common;
using Torroto.Cloud.Common.Constants;

namespace Torroto.Cloud.Common.Models
{
    [Serializable]
    public class BaseOutput
    {
        public Int16 Result { get; set; }

        public string ErrorLogID { get; set; }

        public string Message { get; set; }

        public bool IsSuccess
        {
            get { return Result == OperationResultCode.Success; }
        }

        public virtual string GetErrorMessage(string sMessage, params object[] values)
        {
            StringBuilder sbMsg = new StringBuilder();
            // With no extra arguments, values is an empty array, not null, so sMessage still goes
            // through AppendFormat and any literal brace in it must be doubled.
            if (values != null)
            {
                sbMsg.AppendFormat(sMessage, values).AppendLine();
            }
            else
            {
                sbMsg.AppendLine(sMessage);
            }

            // The code line is added for every Result except Failure (-1). Result 200 adds
            // "FileDataNotFound", and even 0 adds "Success".
            if (Result != OperationResultCode.Failure)
            {
                sbMsg.AppendLine().AppendFormat("The operation failed with error code: {0}",
                    OperationResultCode.GetStringForResultCode(Result)).AppendLine();
            }

            if (!string.IsNullOrWhiteSpace(Message))
            {
                sbMsg.AppendLine().AppendLine(Message);
            }

            if (!string.IsNullOrWhiteSpace(ErrorLogID))
            {
                sbMsg.AppendLine().AppendFormat("See error log: {0}", ErrorLogID).AppendLine();
            }

            return sbMsg.ToString();
        }
    }
}
