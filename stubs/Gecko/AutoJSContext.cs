// Stand-in for Gecko.AutoJSContext (GeckoFX's JavaScript context): evaluates a script in a page
// through the document's script engine.
using System;
using System.Windows.Forms;

namespace Gecko
{
    public class AutoJSContext : IDisposable
    {
        /// <summary>Runs sScript in domWindow (a GeckoWindow.DomWindow); its value as text, or null.</summary>
        public bool EvaluateScript(string sScript, object domWindow, out string result)
        {
            result = null;
            HtmlDocument document = domWindow as HtmlDocument;
            if (document == null)
            {
                return false;
            }
            object value = document.InvokeScript("eval", new object[] { sScript });
            result = value == null ? null : value.ToString();
            return true;
        }

        public void Dispose()
        {
        }
    }
}
