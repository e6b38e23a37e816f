using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace MoreFound.Settings
{
    /// <summary>
    /// Hosts a WinForms WebBrowser inside the given Decorator (such as a Border), so a login page
    /// can be recorded in it.
    /// </summary>
    public class BrowserOverlay
    {
        private WindowsFormsHost host;

        public System.Windows.Forms.WebBrowser WebBrowser { get; private set; }

        public BrowserOverlay(Decorator placementTarget)
        {
            WebBrowser = new System.Windows.Forms.WebBrowser();
            WebBrowser.ScriptErrorsSuppressed = true;
            host = new WindowsFormsHost();
            host.Child = WebBrowser;
            placementTarget.Child = host;
        }

        public void Close()
        {
            host.Child = null;
            WebBrowser.Dispose();
            host.Dispose();
        }
    }
}
