using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using MoreFoundClass.Analyst;
using pelvatia.sys;

namespace MoreFoundClass.Data
{
    public delegate void NodesFilter(ref HtmlNodeText[] nodes, HttpPage page);

    /// <summary>What the message server recommends: pages (with Href) and keywords.</summary>
    public class DataExtention
    {
        public TSObservableCollection<HtmlImageNode> RecommendWebPage { get; } = new TSObservableCollection<HtmlImageNode>();
        public TSObservableCollection<HtmlImageNode> RecommendKeyword { get; } = new TSObservableCollection<HtmlImageNode>();
    }

    /// <summary>
    /// The program's data: groups of watched pages, keywords, logins and settings, saved as
    /// data.xml in the user's data folder.
    /// </summary>
    public class MFData : MoreFoundProperty
    {
        const string DataFile = "data.xml";
        static readonly XmlSerializer LoginSerializer = new XmlSerializer(typeof(WebBrowserLoginData.LoginData));
        readonly object saveLock = new object();
        HttpGroup currentHttpGroup;
        int lastMessageId;

        public MFData()
        {
            SystemAll = new HttpGroup("全部网页", GroupType.System);
            SystemKeyword = new HttpGroup("关键词", GroupType.System);
            AllGroups.Add(SystemAll);
            AllGroups.Add(SystemKeyword);
            AllGroups.CollectionChanged += (s, e) => OnPropertyChanged("UserGroupHash");
            HttpPages.CollectionChanged += HttpPagesChanged;
            SettingConfig.Keywords.CollectionChanged += KeywordsChanged;
            BackGroundTasksPool = new BackGroundTasksPool(this);
        }

        public event PropertyChangedEventHandler HttpPagePropertyChanged;
        /// <summary>Raised with the new SystemMessage[] as sender.</summary>
        public event EventHandler RecieveSystemMessage;
        /// <summary>Raised once DataExtention holds the server's recommendations.</summary>
        public event EventHandler RecieveInformation;

        public Action SaveMethod;
        public Action<object[], HttpPage> MarkApplyMethod;
        public NodesFilter DiffFilterMethod;
        public NodesFilter MessageFilterMethod;
        public Action<HtmlNodeText[], HttpPage> MessageApplyMethod;

        public Config SettingConfig { get; } = new Config();
        public DataExtention DataExtention { get; } = new DataExtention();
        public BackGroundTasksPool BackGroundTasksPool { get; private set; }
        public KeywordTrie KeywordTrie { get; private set; } = new KeywordTrie(new string[0]);
        /// <summary>Every page and keyword watch.</summary>
        public TSObservableCollection<HttpPage> HttpPages { get; } = new TSObservableCollection<HttpPage>();
        public TSObservableCollection<HtmlTipNode> BalloonTips { get; } = new TSObservableCollection<HtmlTipNode>();
        public TSObservableCollection<HttpLogin> AllLogin { get; } = new TSObservableCollection<HttpLogin>();
        /// <summary>SystemAll, SystemKeyword, then the user's groups.</summary>
        public TSObservableCollection<HttpGroup> AllGroups { get; } = new TSObservableCollection<HttpGroup>();
        /// <summary>Every web page (not keyword watches).</summary>
        public HttpGroup SystemAll { get; private set; }
        /// <summary>A watch page for each keyword of SettingConfig.Keywords.</summary>
        public HttpGroup SystemKeyword { get; private set; }

        public HttpGroup CurrentHttpGroup { get { return currentHttpGroup; } set { Set(ref currentHttpGroup, value); } }

        public Dictionary<string, HttpGroup> AllGroupHash { get { return GroupHash(g => true); } }
        public Dictionary<string, HttpGroup> UserGroupHash { get { return GroupHash(g => g.GroupType != GroupType.System); } }

        Dictionary<string, HttpGroup> GroupHash(Func<HttpGroup, bool> which)
        {
            var hash = new Dictionary<string, HttpGroup>();
            foreach (HttpGroup group in AllGroups.ToArray())
                if (which(group))
                    hash[group.Title] = group;
            return hash;
        }

        /// <summary>Loads the saved data into data (made if null); false if that fails.</summary>
        public static bool InitPathAndFile(ref MFData data)
        {
            try
            {
                if (data == null)
                    data = new MFData();
                string file = PathAndFileName.GetUserPathFile(DataFile);
                if (File.Exists(file))
                    data.Load(XElement.Load(file));
                return true;
            }
            catch (Exception e)
            {
                MFLogWriter.Instance.WriteLog("InitPathAndFile " + e.Message);
                return false;
            }
        }

        public void AddGroup(HttpGroup group)
        {
            AllGroups.Add(group);
        }

        public HttpPage CreateDefaultHttpPage()
        {
            return new HttpPage();
        }

        public HttpPage CreateDefaultHttpPage(Uri uri)
        {
            return new HttpPage(uri);
        }

        /// <summary>Adds the page to SystemAll (or SystemKeyword) and to CurrentHttpGroup.</summary>
        public void AddToCurrentGroup(HttpPage page)
        {
            AddPage(page, CurrentHttpGroup);
        }

        /// <summary>Removes the page from every group (a keyword watch also from the keywords) and raises its OnDelete.</summary>
        public void RemovePage(HttpPage page)
        {
            if (!HttpPages.Remove(page))
                return;
            foreach (HttpGroup group in AllGroups.ToArray())
                group.Items.Remove(page);
            if (page.IsKeyword)
                SettingConfig.Keywords.Remove(page.Title);
            page.RaiseDelete();
        }

        void AddPage(HttpPage page, HttpGroup group)
        {
            if (!HttpPages.Contains(page))
                HttpPages.Add(page);
            HttpGroup system = page.IsKeyword ? SystemKeyword : SystemAll;
            if (!system.Items.Contains(page))
                system.Items.Add(page);
            if (group != null && group.GroupType != GroupType.System && !group.Items.Contains(page))
                group.Items.Add(page);
        }

        void HttpPagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (HttpPage page in e.OldItems ?? new HttpPage[0])
                page.PropertyChanged -= PagePropertyChanged;
            foreach (HttpPage page in e.NewItems ?? new HttpPage[0])
                page.PropertyChanged += PagePropertyChanged;
        }

        void PagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HttpPagePropertyChanged?.Invoke(sender, e);
        }

        void KeywordsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            KeywordTrie = new KeywordTrie(SettingConfig.Keywords.ToArray());
            foreach (string keyword in e.NewItems ?? new string[0])
                if (FindKeywordPage(keyword) == null)
                {
                    HttpPage page = CreateDefaultHttpPage(CommonMethod.GetUriFromKeyword(keyword));
                    page.Title = keyword;
                    page.IsKeyword = true;
                    AddPage(page, null);
                }
            foreach (string keyword in e.OldItems ?? new string[0])
            {
                HttpPage page = FindKeywordPage(keyword);
                if (page != null)
                    RemovePage(page);
            }
        }

        HttpPage FindKeywordPage(string keyword)
        {
            return SystemKeyword.Items.ToArray().FirstOrDefault(p => p.Title == keyword);
        }

        public HtmlTipNode FindBalloonTip(HttpPage page)
        {
            return BalloonTips.ToArray().FirstOrDefault(t => t is HtmlNodeText && ((HtmlNodeText)t).Tag == page);
        }

        /// <summary>A page's tip: Text is its title (the keyword of a keyword watch), Href its Url; a web page's Image is its icon file in the cache.</summary>
        public HtmlTipNode CreateTipNode(HttpPage page)
        {
            return new HtmlNodeText { TipType = page.IsKeyword ? TipType.ResTip : TipType.HrefTip, Text = page.Title, Href = page.Url, Tag = page,
                Image = page.IsKeyword ? null : PathAndFileName.GetBasePath(page.Url) + ".ico" };
        }

        public HtmlTipNode CreateTipNode(SystemMessage message)
        {
            return new HtmlNodeText { TipType = TipType.System, Text = message.Text, Href = message.Href, Tag = message };
        }

        /// <summary>
        /// Asks the message server (SettingConfig.ServerUrl) for the messages after the last one
        /// received and for its recommendations.
        /// </summary>
        public void ReceiveServer()
        {
            XElement answer;
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                answer = XElement.Parse(client.DownloadString(new Uri(new Uri(SettingConfig.ServerUrl), "?after=" + lastMessageId)));
            SystemMessage[] messages = answer.Elements("Message").Select(m => new SystemMessage { Text = (string)m.Attribute("Text"), Href = (string)m.Attribute("Href") }).ToArray();
            if (messages.Length != 0)
            {
                lastMessageId = answer.Elements("Message").Max(m => (int)m.Attribute("Id"));
                RecieveSystemMessage?.Invoke(messages, EventArgs.Empty);
            }
            if (answer.Elements("WebPage").Any() || answer.Elements("Keyword").Any())
            {
                Fill(DataExtention.RecommendWebPage, answer.Elements("WebPage"));
                Fill(DataExtention.RecommendKeyword, answer.Elements("Keyword"));
                RecieveInformation?.Invoke(this, EventArgs.Empty);
            }
        }

        static void Fill(TSObservableCollection<HtmlImageNode> list, IEnumerable<XElement> items)
        {
            list.Clear();
            foreach (XElement x in items)
                list.Add(new HtmlImageNode { Text = (string)x.Attribute("Text"), Href = (string)x.Attribute("Href"), Image = (string)x.Attribute("Image") });
        }

        #region data.xml

        /// <summary>Writes groups, pages, keywords, logins and settings to data.xml.</summary>
        public void Save()
        {
            List<HttpLogin> logins = AllLogin.ToArray().ToList();
            HttpPage[] pages = HttpPages.ToArray();
            foreach (HttpPage page in pages)
                if (page.HttpLogin != null && !logins.Contains(page.HttpLogin))
                    logins.Add(page.HttpLogin);
            XElement root = new XElement("MoreFound", new XAttribute("LastMessage", lastMessageId),
                WriteProperties(new XElement("Config", SettingConfig.Keywords.ToArray().Select(k => new XElement("Keyword", k))), SettingConfig),
                logins.Select(l => new XElement("Login", new XAttribute("RegisterUrl", l.RegisterUrl ?? ""), ToXml(l.LoginCollection))),
                pages.Select(p => WritePage(p, logins)),
                AllGroups.ToArray().Where(g => g.GroupType != GroupType.System).Select(g => new XElement("Group",
                    new XAttribute("Title", g.Title), new XAttribute("Type", g.GroupType), g.Tag is bool ? new XAttribute("Expanded", g.Tag) : null,
                    g.Items.ToArray().Select(p => new XElement("Page", Array.IndexOf(pages, p))))));
            string file = PathAndFileName.GetUserPathFile(DataFile);
            lock (saveLock)
            {
                root.Save(file + ".tmp");
                File.Copy(file + ".tmp", file, true);
                File.Delete(file + ".tmp");
            }
        }

        static XElement WritePage(HttpPage page, List<HttpLogin> logins)
        {
            XElement x = WriteProperties(new XElement("Page"), page);
            if (page.HttpLogin != null)
                x.Add(new XAttribute("Login", logins.IndexOf(page.HttpLogin)));
            HashSet<string> known = page.AnalystComparer.Known;
            if (known != null)
                x.Add(new XElement("Known", known.Select(k => new XElement("N", k))));
            return x;
        }

        void Load(XElement root)
        {
            lastMessageId = (int?)root.Attribute("LastMessage") ?? 0;
            XElement config = root.Element("Config");
            if (config != null)
                ReadProperties(config, SettingConfig);
            foreach (XElement x in root.Elements("Login"))
                AllLogin.Add(new HttpLogin { RegisterUrl = (string)x.Attribute("RegisterUrl"), LoginCollection = FromXml(x.Elements().FirstOrDefault()) });
            List<HttpPage> pages = new List<HttpPage>();
            foreach (XElement x in root.Elements("Page"))
            {
                HttpPage page = new HttpPage();
                ReadProperties(x, page);
                if (x.Attribute("Login") != null)
                    page.HttpLogin = AllLogin[(int)x.Attribute("Login")];
                if (x.Element("Known") != null)
                    page.AnalystComparer.Known = new HashSet<string>(x.Element("Known").Elements("N").Select(n => n.Value));
                AddPage(page, null);
                pages.Add(page);
            }
            foreach (XElement x in root.Elements("Group"))
            {
                HttpGroup group = new HttpGroup((string)x.Attribute("Title"), (GroupType)Enum.Parse(typeof(GroupType), (string)x.Attribute("Type")));
                group.Tag = (bool?)x.Attribute("Expanded");
                foreach (XElement p in x.Elements("Page"))
                    group.Items.Add(pages[(int)p]);
                AddGroup(group);
            }
            CurrentHttpGroup = UserGroupHash.Values.FirstOrDefault();
            if (config != null)
                foreach (XElement keyword in config.Elements("Keyword"))
                    SettingConfig.Keywords.Add(keyword.Value);
        }

        static IEnumerable<PropertyInfo> PlainProperties(object o)
        {
            return o.GetType().GetProperties().Where(p => p.CanRead && p.GetSetMethod() != null &&
                (p.PropertyType == typeof(string) || p.PropertyType == typeof(bool) || p.PropertyType == typeof(int) || p.PropertyType.IsEnum));
        }

        static XElement WriteProperties(XElement x, object o)
        {
            foreach (PropertyInfo p in PlainProperties(o))
            {
                object value = p.GetValue(o, null);
                if (value != null)
                    x.Add(new XAttribute(p.Name, Convert.ToString(value, CultureInfo.InvariantCulture)));
            }
            return x;
        }

        static void ReadProperties(XElement x, object o)
        {
            foreach (PropertyInfo p in PlainProperties(o))
            {
                string value = (string)x.Attribute(p.Name);
                if (value != null)
                    p.SetValue(o, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, value) : Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture), null);
            }
        }

        static XElement ToXml(WebBrowserLoginData.LoginData login)
        {
            if (login == null)
                return null;
            XDocument doc = new XDocument();
            using (var writer = doc.CreateWriter())
                LoginSerializer.Serialize(writer, login);
            return doc.Root;
        }

        static WebBrowserLoginData.LoginData FromXml(XElement x)
        {
            return x == null ? null : (WebBrowserLoginData.LoginData)LoginSerializer.Deserialize(x.CreateReader());
        }

        #endregion
    }
}
