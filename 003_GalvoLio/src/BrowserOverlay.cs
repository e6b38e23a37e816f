using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace MoreFound.Settings
{
    /// <summary>
    /// Hosts a WinForms WebBrowser inside the given element (a Decorator such as a Border, or a
    /// ContentControl), so a login page can be recorded in it.
    /// </summary>
    public class BrowserOverlay
    {
        private WindowsFormsHost host;

        public System.Windows.Forms.WebBrowser WebBrowser { get; private set; }

        public BrowserOverlay(FrameworkElement placementTarget)
        {
            WebBrowser = new System.Windows.Forms.WebBrowser();
            WebBrowser.ScriptErrorsSuppressed = true;
            host = new WindowsFormsHost();
            host.Child = WebBrowser;
            if (placementTarget is Decorator)
                (placementTarget as Decorator).Child = host;
            else if (placementTarget is ContentControl)
                (placementTarget as ContentControl).Content = host;
        }

        public void Close()
        {
            if (host == null)
                return;
            host.Child = null;
            WebBrowser.Dispose();
            host.Dispose();
            host = null;
        }
    }
}
