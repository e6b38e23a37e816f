using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using HtmlAgilityPack;
using pelvatia.sys;

namespace MoreFoundClass.Data
{
    /// <summary>
    /// Checks every watched page every five minutes: new text of a page goes through the data's
    /// Mark/Diff/Message methods, and the server's messages are fetched.
    /// </summary>
    public class BackGroundTasksPool
    {
        const int Period = 5 * 60 * 1000;
        static readonly Regex Blank = new Regex(@"[\s\x00-\x1F]+");
        // Characters that XML cannot hold: U+FFFE, U+FFFF and surrogates that are not in a pair.
        static readonly Regex NotXml = new Regex(@"[\uFFFE\uFFFF]|[\uD800-\uDBFF](?![\uDC00-\uDFFF])|(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]");
        static readonly Regex MetaCharset = new Regex(@"charset\s*=\s*[""']?([\w-]+)", RegexOptions.IgnoreCase);
        readonly MFData data;
        Timer timer;
        int running;

        internal BackGroundTasksPool(MFData data)
        {
            this.data = data;
        }

        public void Start()
        {
            if (timer == null)
                timer = new Timer(_ => RunOnce(), null, 0, Period);
        }

        /// <summary>One pass: every watched page, then the message server. Skipped while a pass runs.</summary>
        public void RunOnce()
        {
            if (Interlocked.Exchange(ref running, 1) == 1)
                return;
            try
            {
                foreach (HttpPage page in data.HttpPages.ToArray())
                    if (page.WatchState == WatchState.Watch)
                        CheckPage(page);
                try
                {
                    data.ReceiveServer();
                }
                catch (Exception e)
                {
                    MFLogWriter.Instance.WriteLog("ReceiveServer " + e.Message);
                }
                data.SettingConfig.StatusText.Text = "上次检查: " + DateTime.Now.ToString("HH:mm:ss");
            }
            finally
            {
                running = 0;
            }
        }

        /// <summary>
        /// Fetches the page and hands on the text its last check did not have; an unreachable page
        /// is logged and skipped, and so is a page whose check is running on another thread.
        /// </summary>
        public void CheckPage(HttpPage page)
        {
            if (!Monitor.TryEnter(page.AnalystComparer))
                return;
            try
            {
                HtmlNodeText[] nodes;
                try
                {
                    data.SettingConfig.StatusText.Text = "正在检查: " + page.Title;
                    nodes = Fetch(page);
                }
                catch (Exception e)
                {
                    MFLogWriter.Instance.WriteLog("CheckPage " + page.Url + " " + e.Message);
                    return;
                }
                HtmlNodeText[] news = page.AnalystComparer.Compare(nodes);
                if (news.Length == 0)
                    return;
                data.MarkApplyMethod?.Invoke(news, page);
                data.DiffFilterMethod?.Invoke(ref news, page);
                if (page.MarkKeyword)
                    news = Array.FindAll(news, n => n.HasKeyword);
                if (news.Length != 0)
                {
                    page.ReadState = ReadState.Unread;
                    HtmlNodeText[] messages = page.AlertKeyword ? Array.FindAll(news, n => n.HasKeyword) : news;
                    data.MessageFilterMethod?.Invoke(ref messages, page);
                    data.MessageApplyMethod?.Invoke(messages, page);
                }
                data.SaveMethod?.Invoke();
            }
            finally
            {
                Monitor.Exit(page.AnalystComparer);
            }
        }

        /// <summary>
        /// The page's HTML in its charset, after logging in with its HttpLogin where it has one;
        /// address is where the page was found.
        /// </summary>
        public static string Download(HttpPage page, out Uri address)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CommonMethod.GetUriFromUrl(page.Url));
            request.Timeout = 30000;
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1)";
            if (page.HttpLogin != null && page.HttpLogin.LoginCollection != null)
                request.CookieContainer = WebBrowserLoginSimulate.login(page.HttpLogin.LoginCollection);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (MemoryStream memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                byte[] body = memory.ToArray();
                address = response.ResponseUri;
                Match header = MetaCharset.Match(response.ContentType ?? "");
                Match meta = MetaCharset.Match(Encoding.ASCII.GetString(body, 0, Math.Min(body.Length, 2048)));
                Encoding encoding = Encoding.UTF8;
                try { encoding = Encoding.GetEncoding(header.Success ? header.Groups[1].Value : meta.Success ? meta.Groups[1].Value : "utf-8"); }
                catch (ArgumentException) { }
                return encoding.GetString(body);
            }
        }

        static HtmlNodeText[] Fetch(HttpPage page)
        {
            Uri address;
            string html = Download(page, out address);
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);
            HtmlNode title = doc.DocumentNode.SelectSingleNode("//title");
            if (string.IsNullOrEmpty(page.Title) && title != null)
                page.Title = Clean(title.InnerText);
            List<HtmlNodeText> nodes = new List<HtmlNodeText>();
            Split(doc.DocumentNode, address, nodes);
            return nodes.ToArray();
        }

        /// <summary>Each link becomes one node with its address; other text one node per text run.</summary>
        static void Split(HtmlNode parent, Uri address, List<HtmlNodeText> nodes)
        {
            foreach (HtmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                    Add(nodes, node.InnerText, null);
                else if (node.NodeType != HtmlNodeType.Element || node.Name == "head" || node.Name == "script" || node.Name == "style" || node.Name == "noscript")
                    continue;
                else if (node.Name == "a" && node.Attributes["href"] != null)
                {
                    Uri href;
                    bool web = Uri.TryCreate(address, HtmlEntity.DeEntitize(node.Attributes["href"].Value), out href) && (href.Scheme == Uri.UriSchemeHttp || href.Scheme == Uri.UriSchemeHttps);
                    Add(nodes, node.InnerText, web ? href.AbsoluteUri : null);
                }
                else
                    Split(node, address, nodes);
            }
        }

        static void Add(List<HtmlNodeText> nodes, string html, string href)
        {
            string text = Clean(html);
            if (text.Length != 0)
                nodes.Add(new HtmlNodeText { Text = text, Href = href });
        }

        static string Clean(string html)
        {
            return Blank.Replace(NotXml.Replace(HtmlEntity.DeEntitize(html), ""), " ").Trim();
        }
    }
}
