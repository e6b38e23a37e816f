namespace MoreFoundClass.Data
{
    /// <summary>The user's settings. Colours are ARGB strings such as "#FFFF0000".</summary>
    public class Config : MoreFoundProperty
    {
        const string DefaultKeywordColor = "#FFFF0000", DefaultNewContentColor = "#FF0000FF";
        string keywordColor = DefaultKeywordColor, newContentColor = DefaultNewContentColor, theme;
        string serverUrl = "http://127.0.0.1:8086/";
        bool selectClose, showAlert = true, showCloseWarn = true, showSimulateAlert = true, showSubTitle = true, soundTipsEnabled = true;
        BrowseHabit browseHabit;

        public string KeywordColor { get { return keywordColor; } set { Set(ref keywordColor, value); } }
        public string NewContentColor { get { return newContentColor; } set { Set(ref newContentColor, value); } }
        public string Theme { get { return theme; } set { Set(ref theme, value); } }
        /// <summary>Address of the message server that sends system messages and recommendations.</summary>
        public string ServerUrl { get { return serverUrl; } set { Set(ref serverUrl, value); } }
        /// <summary>Closing the main window exits instead of hiding it.</summary>
        public bool SelectClose { get { return selectClose; } set { Set(ref selectClose, value); } }
        public bool ShowAlert { get { return showAlert; } set { Set(ref showAlert, value); } }
        public bool ShowCloseWarn { get { return showCloseWarn; } set { Set(ref showCloseWarn, value); } }
        public bool ShowSimulateAlert { get { return showSimulateAlert; } set { Set(ref showSimulateAlert, value); } }
        public bool ShowSubTitle { get { return showSubTitle; } set { Set(ref showSubTitle, value); } }
        public bool SoundTipsEnabled { get { return soundTipsEnabled; } set { Set(ref soundTipsEnabled, value); } }
        public BrowseHabit BrowseHabit { get { return browseHabit; } set { Set(ref browseHabit, value); } }

        public TSObservableCollection<string> Keywords { get; } = new TSObservableCollection<string>();
        public StatusText StatusText { get; } = new StatusText();
        public AdvertisementBanner AdvertisementBanner { get; } = new AdvertisementBanner();

        public void InitColor()
        {
            KeywordColor = DefaultKeywordColor;
            NewContentColor = DefaultNewContentColor;
        }

        public void ClonePropertiesTo(Config target)
        {
            CommonMethod.ClonePropertiesTo(this, target);
        }
    }

    /// <summary>The text of the main window's status bar.</summary>
    public class StatusText : MoreFoundProperty
    {
        string text;
        public string Text { get { return text; } set { Set(ref text, value); } }
    }

    public class AdvertisementBanner : MoreFoundProperty
    {
        string image;
        public string Image { get { return image; } set { Set(ref image, value); } }
    }
}
