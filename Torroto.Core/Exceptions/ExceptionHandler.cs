using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace Torroto.Core.Exceptions
{
    public static class ExceptionHandler
    {
        /// <summary>
        /// Writes the exception to the Application event log (and the trace listeners) and, when
        /// bShowMessage is set, shows it. sSource names the caller; sMessage, formatted with args
        /// when there are any, adds context. Never throws.
        /// </summary>
        public static void HandleException(Exception ex, bool bShowMessage = true, string sSource = null, string sMessage = null, params object[] args)
        {
            try
            {
                string sContext = string.Format("{0} {1}", sSource, sMessage).Trim();
                if (args != null && args.Length > 0)
                {
                    try { sContext = string.Format(sContext, args); }
                    catch (FormatException) { }
                }
                string sText = string.Format("{0}\r\n{1}", sContext, ex).Trim();
                Trace.TraceError(sText);
                try
                {
                    EventLog.WriteEntry("Application", sText, EventLogEntryType.Error);
                }
                catch (Exception)
                {
                }
                if (bShowMessage)
                {
                    MessageBox.Show(GetExceptionString(ex), "Torroto", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The type and message of the exception and each inner exception, one per line.
        /// </summary>
        public static string GetExceptionString(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                sb.AppendFormat("{0}: {1}", e.GetType().FullName, e.Message).AppendLine();
            }
            return sb.ToString().TrimEnd();
        }
    }
}
