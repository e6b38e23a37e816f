/*
 * Handles the WPF application's lifecycle: at startup it asks MainDataClass to build every window
 * and, if that fails, logs, flushes the log and shuts down. On exit it kills the process outright.
 */
using System;
using System.Windows;

namespace GalvoLio
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs args)
        {
            if (!MainDataClass.InitAllWindows())
            {
                MoreFoundClass.Data.MFLogWriter.Instance.WriteLog("MainDataClass.InitAllWindows Shutdown");
                // Flushed before Shutdown so the failure line is written out before the
                // application stops.
                MoreFoundClass.Data.MFLogWriter.Instance.Flush();
                Application.Current.Shutdown();
            }
        }

        void Storyboard_Completed(object sender, EventArgs e)
        {
            CloseAnimation.board_Completed(sender, e);
        }

        void Application_Exit(object sender, System.Windows.ExitEventArgs e)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

}
