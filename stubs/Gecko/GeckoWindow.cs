// Stand-in for Gecko.GeckoWindow (GeckoFX): the page window of a GeckoWebBrowser.
using System.Windows.Forms;

namespace Gecko
{
    public class GeckoWindow
    {
        private readonly WebBrowser browser;

        internal GeckoWindow(WebBrowser browser)
        {
            this.browser = browser;
        }

        /// <summary>The loaded document, in which AutoJSContext evaluates scripts.</summary>
        public object DomWindow
        {
            get { return browser.Document; }
        }
    }
}
