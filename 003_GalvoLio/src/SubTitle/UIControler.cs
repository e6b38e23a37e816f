using System;
using System.IO;
using System.Windows.Interop;
using MoreFoundClass.Data;

namespace GalvoLio.SubTitle
{
    /// <summary>
    /// Owns the two subtitle bars (WindowN full width, WindowS small), the hotkey window and the
    /// message queues they scroll. SubTitleConfig.IsSmall picks the bar that is shown.
    /// </summary>
    public class UIControler
    {
        private static UIControler instance = new UIControler();
        public static UIControler Instance
        {
            get { return instance; }
        }

        private SystemMessages systemMessages = new SystemMessages();
        private UpdateMessages updateMessages = new UpdateMessages();
        private WindowN windowN;
        private WindowS windowS;
        private HotKeyWindow hotKeyWindow;

        public SystemMessages SystemMessages
        {
            get { return systemMessages; }
        }

        public UpdateMessages UpdateMessages
        {
            get { return updateMessages; }
        }

        private UIControler()
        {
            // Read items older than a day leave the history that Prev walks back through.
            updateMessages.AvailableDuration = 24 * 3600;
        }

        private IMovableText Current
        {
            get { return SubTitleConfig.Instance.IsSmall ? (IMovableText)windowS : windowN; }
        }

        private IMovableText Other
        {
            get { return SubTitleConfig.Instance.IsSmall ? (IMovableText)windowN : windowS; }
        }

        /// <summary>
        /// Creates the bars and the hotkey window and starts both tickers; a bar that is collapsed
        /// takes nothing from the queues, so only the shown one scrolls.
        /// </summary>
        public void Start()
        {
            LoggerMgr.Instance.AddLogger(new MyLogger(PathAndFileName.GetUserPathFile("Log") + Path.DirectorySeparatorChar, "SubTitle"));
            windowN = new WindowN();
            windowS = new WindowS();
            hotKeyWindow = new HotKeyWindow(SubTitleConfig.Instance.Accelerater);
            // Creating the handle runs OnSourceInitialized, which registers the hotkey.
            new WindowInteropHelper(hotKeyWindow).EnsureHandle();
            windowN.Start();
            windowS.Start();
            LoggerMgr.Instance.WriteLine("字幕启动");
        }

        /// <summary>
        /// Shows or hides the bar of the current mode; the other bar is always hidden. The setting
        /// follows, so the menu and the hotkey see the bar's state.
        /// </summary>
        public void Show(bool bShow)
        {
            if (windowN == null)
                return;
            Other.Show(false);
            Current.Show(bShow);
            if (MainDataClass.MainData.SettingConfig.ShowSubTitle != bShow)
                MainDataClass.MainData.SettingConfig.ShowSubTitle = bShow;
        }

        public void ExchangeMode()
        {
            SubTitleConfig.Instance.IsSmall = !SubTitleConfig.Instance.IsSmall;
            Show(true);
        }

        /// <summary>
        /// Applies the settings in SubTitleConfig to both bars and re-registers a changed hotkey.
        /// </summary>
        public void Update()
        {
            if (windowN == null)
                return;
            windowN.Update();
            windowS.Update();
            hotKeyWindow.UpdateHotKey();
        }

        public void ShutDown()
        {
            if (windowN != null)
            {
                windowN.ShutDown();
                windowS.ShutDown();
                hotKeyWindow.Close();
                windowN = null;
            }
            LoggerMgr.Instance.Close();
        }

        public void AddSystemData(SystemMessage message, DateTime time)
        {
            systemMessages.AddDataItem(message, time);
        }

        public void AddTitle(string title, int priority)
        {
            updateMessages.AddTitle(title, priority);
        }

        public void AddUpdateData(string title, object meta, string uniqueKey, DateTime time, string link)
        {
            updateMessages.CheckUptodateKeys();
            updateMessages.AddDataItem(title, meta, uniqueKey, time, link);
        }

        public void ShowTitle(string title)
        {
            updateMessages.ShowTitle(title);
        }

        public void HideTitle(string title)
        {
            updateMessages.HideTitle(title);
        }

        public void SetTitlePriority(string title, int priority)
        {
            updateMessages.SetTitlePriority(title, priority);
        }
    }
}
