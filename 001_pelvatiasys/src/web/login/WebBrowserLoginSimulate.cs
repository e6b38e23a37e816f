using System;
using System.IO;
using System.Net;
using System.Text;

namespace pelvatia.sys
{
	/// <summary>
	/// Replays a recorded login, so that a page behind it can be fetched with the session cookies.
	/// </summary>
	public static class WebBrowserLoginSimulate
	{
		const string userAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1)";

		/// <summary>
		/// Sets the request defaults the replayed posts need; called once at start.
		/// </summary>
		public static void create()
		{
			// Some servers refuse the "Expect: 100-continue" that HttpWebRequest adds to a post.
			ServicePointManager.Expect100Continue = false;
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
		}

		/// <summary>
		/// Sends the recorded form again, starting from the recorded cookies, and returns the
		/// cookies the server set, for the requests of the page behind the login.
		/// </summary>
		public static CookieContainer login(WebBrowserLoginData.LoginData data)
		{
			Uri action = new Uri(data.action);
			Uri page = string.IsNullOrEmpty(data.url) ? action : new Uri(data.url);
			CookieContainer cookies = new CookieContainer();
			if (!string.IsNullOrEmpty(data.cookie))
			{
				foreach (string pair in data.cookie.Split(';'))
				{
					int i = pair.IndexOf('=');
					if (i <= 0)
						continue;
					try { cookies.Add(page, new Cookie(pair.Substring(0, i).Trim(), pair.Substring(i + 1).Trim(), "/")); }
					catch (CookieException) { }
				}
			}
			bool post = string.Equals(data.method, "POST", StringComparison.OrdinalIgnoreCase);
			string fields = data.data ?? string.Empty;
			if (!post && fields.Length != 0)
				action = new UriBuilder(action) { Query = fields }.Uri;
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(action);
			request.CookieContainer = cookies;
			request.Method = post ? "POST" : "GET";
			request.UserAgent = userAgent;
			request.Referer = page.AbsoluteUri;
			if (post)
			{
				byte[] body = Encoding.ASCII.GetBytes(fields);
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = body.Length;
				using (Stream stream = request.GetRequestStream())
					stream.Write(body, 0, body.Length);
			}
			using (request.GetResponse()) { }
			return cookies;
		}
	}
}
