using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MoreFoundClass.Analyst;
using MoreFoundClass.Data;
using pelvatia.sys;
using Xunit;

namespace Tests.MoreFoundClassTests
{
    public class MFDataTests
    {
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "mfdata" + Guid.NewGuid().ToString("N"));

        public MFDataTests()
        {
            PathAndFileName.UserPath = Folder;
            File.Delete(PathAndFileName.GetUserPathFile("data.xml"));
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A local site; Answer gives the HTML of a request.</summary>
        sealed class Site : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
            public Func<HttpListenerRequest, HttpListenerResponse, string> Answer;

            public Site()
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                listener.BeginGetContext(Serve, null);
            }

            void Serve(IAsyncResult r)
            {
                HttpListenerContext c;
                try { c = listener.EndGetContext(r); listener.BeginGetContext(Serve, null); }
                catch (Exception) { return; }
                byte[] body = Encoding.UTF8.GetBytes(Answer(c.Request, c.Response));
                c.Response.ContentType = "text/html; charset=utf-8";
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }

            public void Dispose() { listener.Close(); }
        }

        static MFData Load()
        {
            MFData data = null;
            Assert.True(MFData.InitPathAndFile(ref data));
            return data;
        }

        [Fact]
        public void SavedDataLoadsBack_FirstStartHasSystemGroups()
        {
            MFData data = Load();
            Assert.Equal(new[] { data.SystemAll, data.SystemKeyword }, data.AllGroups);
            Assert.Empty(data.UserGroupHash);

            HttpGroup group = new HttpGroup("新建分组1", GroupType.Custom) { Tag = true };
            data.AddGroup(group);
            data.CurrentHttpGroup = group;
            HttpPage page = data.CreateDefaultHttpPage(new Uri("http://127.0.0.1/news"));
            page.Title = "News";
            page.PriorityLevel = -1;
            page.HttpLogin = new HttpLogin { RegisterUrl = "http://127.0.0.1/login", LoginCollection = new WebBrowserLoginData.LoginData { action = "http://127.0.0.1/do", method = "POST", data = "u=a" } };
            data.AddToCurrentGroup(page);
            data.SettingConfig.Keywords.Add("天气");
            data.SettingConfig.KeywordColor = "#FF008000";
            data.SettingConfig.ShowAlert = false;
            data.Save();

            MFData loaded = Load();
            HttpPage back = loaded.UserGroupHash["新建分组1"].ItemsHash["http://127.0.0.1/news"];
            Assert.Same(back, loaded.SystemAll.ItemsHash["http://127.0.0.1/news"]);
            Assert.Equal(true, loaded.UserGroupHash["新建分组1"].Tag);
            Assert.Equal(new object[] { "News", -1, "u=a" }, new object[] { back.Title, back.PriorityLevel, back.HttpLogin.LoginCollection.data });
            Assert.Same(back.HttpLogin, loaded.AllLogin.Single());
            Assert.True(loaded.SystemKeyword.Items.Single(p => p.Title == "天气").IsKeyword);
            Assert.Equal(new[] { "天气" }, loaded.SettingConfig.Keywords);
            Assert.Equal("#FF008000", loaded.SettingConfig.KeywordColor);
            Assert.False(loaded.SettingConfig.ShowAlert);

            File.WriteAllText(PathAndFileName.GetUserPathFile("data.xml"), "<MoreFound><Page");
            MFData broken = null;
            Assert.False(MFData.InitPathAndFile(ref broken));
        }

        [Fact]
        public void CheckPassHandsOnNewTextOnce_LogsInFirst_SkipsUnreachablePages()
        {
            string links = "<a href='/a'>今天天气很好的消息</a><a href='/b'>其他消息</a>";
            using (Site site = new Site())
            {
                site.Answer = (req, resp) =>
                {
                    if (req.Url.AbsolutePath == "/login")
                    {
                        resp.AppendHeader("Set-Cookie", "s=1; path=/");
                        return "ok";
                    }
                    if (req.Url.AbsolutePath == "/search")
                        return "<a href='/r'>" + req.QueryString["q"] + " 搜索结果</a>";
                    return req.Cookies["s"] == null ? "<p>请登录</p>" : "<html><head><title>Site</title></head><body><script>var x;</script>" + links + "<p>时间 12:00&#xFFFF;&#xD800;</p></body></html>";
                };
                CommonMethod.KeywordSearchUrl = site.Url + "search?q={0}";
                MFData data = Load();
                data.SettingConfig.ServerUrl = "http://127.0.0.1:" + FreePort() + "/";
                data.SettingConfig.Keywords.Add("天气");
                var applied = new List<HtmlNodeText>();
                var changed = new List<string>();
                data.MarkApplyMethod = (nodes, p) => p.AnalystComparer.MarkNodes(nodes, data.KeywordTrie, data.SettingConfig);
                data.DiffFilterMethod = (ref HtmlNodeText[] nodes, HttpPage p) => nodes = Array.FindAll(nodes, n => RegularExps.TextReg(n.Text));
                data.MessageApplyMethod = (nodes, p) => applied.AddRange(nodes);
                data.SaveMethod = data.Save;
                data.HttpPagePropertyChanged += (s, e) => changed.Add(((HttpPage)s).Title + " " + e.PropertyName);
                HttpPage page = data.CreateDefaultHttpPage(new Uri(site.Url));
                page.HttpLogin = new HttpLogin { LoginCollection = new WebBrowserLoginData.LoginData { action = site.Url + "login", method = "POST", data = "u=a" } };
                page.Url = site.Url.Substring("http://".Length);
                HttpPage gone = data.CreateDefaultHttpPage(new Uri("http://127.0.0.1:" + FreePort() + "/"));
                data.AddToCurrentGroup(page);
                data.AddToCurrentGroup(gone);

                data.BackGroundTasksPool.RunOnce();
                Assert.Equal(new[] { "天气 搜索结果|" + site.Url + "r|True", "今天天气很好的消息|" + site.Url + "a|True", "其他消息|" + site.Url + "b|False", "时间 12:00||False" },
                    applied.Select(n => n.Text + "|" + n.Href + "|" + n.HasKeyword));
                Assert.Equal(new[] { ReadState.Unread, ReadState.Unread, ReadState.Normal }, new[] { page.ReadState, data.SystemKeyword.Items[0].ReadState, gone.ReadState });
                Assert.Contains("Site ReadState", changed);
                Assert.True(File.Exists(PathAndFileName.GetUserPathFile("data.xml")));
                Assert.Contains("CheckPage " + gone.Url, File.ReadAllText(MFLogWriter.Instance.FileName));

                applied.Clear();
                data.BackGroundTasksPool.RunOnce();
                Assert.Empty(applied);

                links += "<a href='/c'>新的消息</a>";
                data.BackGroundTasksPool.CheckPage(page);
                Assert.Equal("新的消息", applied.Single().Text);
            }
        }

        [Fact]
        public void KeywordTrieSplitsTextIntoPlainAndLongestKeywordPieces()
        {
            KeywordTrie trie = new KeywordTrie(new[] { "天气", "天气预报", "hello" });
            string text = "Hello 天气预报 and 天气";
            Assert.Equal(new[] { "Keyword:Hello", "Normal: ", "Keyword:天气预报", "Normal: and ", "Keyword:天气" },
                trie.MatchAll(text).Select(m => m.MatchType + ":" + text.Substring(m.StartIndex, m.EndIndex - m.StartIndex + 1)));
            Assert.Equal(MatchType.Normal, new KeywordTrie(new string[0]).MatchAll("天").Single().MatchType);
        }

        [Fact]
        public void RegexesAcceptAndReject()
        {
            Assert.True(RegularExps.UrlReg("http://www.example.com/a?b=1"));
            Assert.True(RegularExps.UrlReg("https://localhost:8080"));
            Assert.False(RegularExps.UrlReg("www.example.com"));
            Assert.False(RegularExps.UrlReg("ftp://example.com"));
            Assert.True(RegularExps.UrlReg2("www.example.com/path"));
            Assert.True(RegularExps.UrlReg2("192.168.0.1:81"));
            Assert.False(RegularExps.UrlReg2("www.example.com:99999"));
            Assert.False(RegularExps.UrlReg("http://a.com/\n"));
            Assert.False(RegularExps.UrlReg2("example"));
            Assert.True(RegularExps.TextReg("新闻 2024"));
            Assert.False(RegularExps.TextReg("2024-01-01 12:00"));
            Assert.True(RegularExps.KeywordReg("天气预报"));
            Assert.False(RegularExps.KeywordReg(" 天气"));
            Assert.False(RegularExps.KeywordReg("天气\n"));
            Assert.False(RegularExps.KeywordReg("<script>"));
        }

        [Fact]
        public void UrlAndTextRulesOfAddingPages()
        {
            Assert.Equal("http://www.example.com/a", CommonMethod.GetUriFromUrl(" www.example.com/a ").AbsoluteUri);
            Assert.Null(CommonMethod.GetUriFromUrl(" "));
            Assert.Null(CommonMethod.GetUriFromUrl("http://"));
            Assert.True(CommonMethod.UrlCompare("HTTP://Example.com/A/", "example.com/a"));
            Assert.False(CommonMethod.UrlCompare("example.com/a", "example.com/b"));
            Assert.False(CommonMethod.UrlCompare(null, "example.com"));
            Assert.Equal(6, CommonMethod.GetTextLength("ab天气"));
            DateTime time = new DateTime(2026, 1, 2, 3, 4, 5);
            Assert.Equal(time, CommonMethod.SecondsToDateTime(CommonMethod.DateTimeToSeconds(time.ToString())));
        }

        [Fact]
        public void MessagesAndRecommendationsComeFromTheServer()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<Server><Message Id='1' Text='欢迎' Href='http://127.0.0.1/w'/><Message Id='2' Text='更新'/>"
                + "<WebPage Text='新闻' Href='http://127.0.0.1/n' Image='http://127.0.0.1/n.png'/><Keyword Text='股票'/></Server>");
            int port = FreePort();
            using (new Stubs.MessageServer(port, file))
            {
                MFData data = Load();
                data.SettingConfig.ServerUrl = "http://127.0.0.1:" + port + "/";
                var messages = new List<SystemMessage>();
                int informed = 0;
                data.RecieveSystemMessage += (s, e) => messages.AddRange((SystemMessage[])s);
                data.RecieveInformation += (s, e) => informed++;

                data.ReceiveServer();
                Assert.Equal(new[] { "欢迎|http://127.0.0.1/w", "更新|" }, messages.Select(m => m.Text + "|" + m.Href));
                Assert.Equal(1, informed);
                Assert.Equal("新闻|http://127.0.0.1/n|http://127.0.0.1/n.png", string.Join("|", data.DataExtention.RecommendWebPage.Select(n => n.Text + "|" + n.Href + "|" + n.Image)));
                Assert.Equal("股票", data.DataExtention.RecommendKeyword.Single().Text);

                data.Save();
                File.WriteAllText(file, File.ReadAllText(file).Replace("</Server>", "<Message Id='3' Text='第三条'/></Server>"));
                messages.Clear();
                MFData again = Load();
                again.RecieveSystemMessage += (s, e) => messages.AddRange((SystemMessage[])s);
                again.ReceiveServer();
                Assert.Equal("第三条", messages.Count == 0 ? null : messages.Single().Text);
            }
            File.Delete(file);
        }
    }
}
