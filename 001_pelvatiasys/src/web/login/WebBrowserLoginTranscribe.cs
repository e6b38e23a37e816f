using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace pelvatia.sys
{
	/// <summary>
	/// Records the login form that the user submits in a WebBrowser, and hands it to the callback
	/// once the page that answers the submit has loaded.
	/// </summary>
	public class WebBrowserLoginTranscribe
	{
		readonly WebBrowser browser;
		readonly Action<WebBrowserLoginData.LoginData> callback;
		readonly object clientParameter;
		readonly List<HtmlElement> forms = new List<HtmlElement>();
		WebBrowserLoginData.LoginData submitted;

		public WebBrowserLoginTranscribe(WebBrowser browser, Action<WebBrowserLoginData.LoginData> callback, object clientParameter)
		{
			this.browser = browser;
			this.callback = callback;
			this.clientParameter = clientParameter;
			browser.DocumentCompleted += documentCompleted;
		}

		public void ready(Uri url)
		{
			if (url == null || !url.IsAbsoluteUri || (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps))
				throw new ArgumentException("not an http address", "url");
			browser.Navigate(url);
		}

		void documentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			WebBrowserLoginData.LoginData data = submitted;
			submitted = null;
			if (data != null && callback != null)
				callback(data);
			if (browser.Document != null)
				attach(browser.Document.Window);
		}

		void attach(HtmlWindow window)
		{
			try
			{
				foreach (HtmlElement form in window.Document.Forms)
				{
					if (forms.Contains(form))
						continue;
					forms.Add(form);
					form.AttachEventHandler("onsubmit", delegate { submitted = record(form); });
				}
				foreach (HtmlWindow frame in window.Frames)
					attach(frame);
			}
			catch (UnauthorizedAccessException)
			{
				// a frame from another site
			}
		}

		WebBrowserLoginData.LoginData record(HtmlElement form)
		{
			HtmlDocument document = form.Document;
			Uri page = document.Url;
			WebBrowserLoginData.LoginData data = new WebBrowserLoginData.LoginData();
			data.clientParameter = clientParameter;
			data.url = page.AbsoluteUri;
			string action = form.GetAttribute("action");
			data.action = string.IsNullOrEmpty(action) ? page.AbsoluteUri : new Uri(page, action).AbsoluteUri;
			data.method = string.Equals(form.GetAttribute("method"), "post", StringComparison.OrdinalIgnoreCase) ? "POST" : "GET";
			Encoding encoding;
			try { encoding = Encoding.GetEncoding(document.Encoding); }
			catch (Exception) { encoding = Encoding.UTF8; }
			StringBuilder fields = new StringBuilder();
			foreach (HtmlElement input in form.All)
			{
				string tag = input.TagName.ToUpperInvariant(), name = input.GetAttribute("name");
				if (string.IsNullOrEmpty(name) || !input.Enabled || (tag != "INPUT" && tag != "SELECT" && tag != "TEXTAREA"))
					continue;
				if (tag == "INPUT")
				{
					string type = input.GetAttribute("type").ToLowerInvariant();
					if (type == "submit" || type == "button" || type == "reset" || type == "image" || type == "file")
						continue;
					if ((type == "checkbox" || type == "radio") && !string.Equals(input.GetAttribute("checked"), "true", StringComparison.OrdinalIgnoreCase))
						continue;
				}
				if (fields.Length != 0)
					fields.Append('&');
				fields.Append(HttpUtility.UrlEncode(name, encoding)).Append('=').Append(HttpUtility.UrlEncode(input.GetAttribute("value"), encoding));
			}
			data.data = fields.ToString();
			data.cookie = document.Cookie;
			return data;
		}
	}
}
