/*
 * Entry point that lets only one instance run, using a named mutex. It runs the WPF App and logs
 * any escaping exception with its inner exceptions before flushing the log.
 */
using System;
using System.Threading;
using MoreFoundClass.Data;

namespace GalvoLio
{
    internal class Program
    {
        [STAThread]
        public static void Main()
        {
            bool createNew;
            Mutex mutexApp = new Mutex(true, "MoreFoundApplication", out createNew);
            // Another process already holds the mutex, so this one exits without starting.
            if (!createNew)
            {
                return;
            }

            try
            {
                App app = new App();
                app.InitializeComponent();
                app.Run();
            }
            catch(System.Exception error)
            {
                // Numbers each level: the outer exception logs as Main1, its inner one as Main2.
                int i = 0;
                while(error != null)
                {
                    i++;
                    MoreFoundClass.Data.MFLogWriter.Instance.WriteLog("Main" + i.ToString() + " " + error.Message);
                    MoreFoundClass.Data.MFLogWriter.Instance.WriteLog("Main" + i.ToString() + " " + error.ToString());
                    error = error.InnerException;
                }
            }

            MoreFoundClass.Data.MFLogWriter.Instance.Flush();
            mutexApp.ReleaseMutex();
        }
    }
}
