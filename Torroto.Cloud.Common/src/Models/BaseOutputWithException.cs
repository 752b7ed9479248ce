/*
 * Extends BaseOutput with an exception that is kept in memory but skipped by XML serialization,
 * and adds that exception's chain to the error text.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    [Serializable()]
    public class BaseOutputWithException : BaseOutput
    {
        [XmlIgnore]
        public Exception Exception { get; set; }

        public override string GetErrorMessage(string sMessage, params object[] values)
        {
            StringBuilder sbMsg = new StringBuilder(base.GetErrorMessage(sMessage, values));
            
            if (Exception != null)
            {
                sbMsg.AppendLine().AppendLine("Exception details:");
                sbMsg.AppendLine("-----------------------");

                // Each level adds a "type - message" line, outermost first, following
                // InnerException down to the end of the chain.
                AppendException(Exception, sbMsg);
            }

            return sbMsg.ToString();
        }

        private void AppendException(Exception ex, StringBuilder sb)
        {
            sb.AppendFormat("{0} - {1}", ex.GetType(), ex.Message).AppendLine();
            if (ex.InnerException != null)
            {
                AppendException(ex.InnerException, sb);
            }
        }

        /// <summary>
        /// Copies the four values by reference, so both objects then share the same Exception; a
        /// null output throws NullReferenceException.
        /// </summary>
        public void CopyFrom(BaseOutputWithException output)
        {
            this.ErrorLogID = output.ErrorLogID;
            this.Exception = output.Exception;
            this.Message = output.Message;
            this.Result = output.Result;
        }
    }
}
