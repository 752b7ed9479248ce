// Stand-in for Gecko.GeckoWebBrowser (GeckoFX, a Firefox engine control): a plain WinForms
// Control with the members this project calls; pages are shown by a WinForms WebBrowser inside it.
using System.Windows.Forms;

namespace Gecko
{
    public class GeckoWebBrowser : Control
    {
        private readonly WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };

        public GeckoWebBrowser()
        {
            Controls.Add(browser);
        }

        /// <summary>The page's window; its DomWindow is what AutoJSContext runs scripts in.</summary>
        public GeckoWindow Window
        {
            get { return new GeckoWindow(browser); }
        }

        public void Navigate(string url)
        {
            browser.Navigate(url);
        }

        /// <summary>
        /// The flags are not handed on: WebBrowser has no per-navigation cache or history switch.
        /// </summary>
        public void Navigate(string url, GeckoLoadFlags flags)
        {
            browser.Navigate(url);
        }
    }
}
