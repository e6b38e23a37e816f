using pelvatia.sys;

namespace MoreFoundClass.Data
{
    /// <summary>A login recorded for a page; the checks replay LoginCollection before fetching it.</summary>
    public class HttpLogin
    {
        /// <summary>The login page the user was sent to.</summary>
        public string RegisterUrl { get; set; }
        /// <summary>The page that held the submitted form.</summary>
        public string Url { get { return LoginCollection?.url ?? RegisterUrl; } }
        public object Tag { get; set; }
        public WebBrowserLoginData.LoginData LoginCollection { get; set; }
    }
}
