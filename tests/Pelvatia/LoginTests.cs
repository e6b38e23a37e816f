using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using pelvatia.sys;
using Xunit;

namespace Tests.Pelvatia
{
	public class LoginTests
	{
		// Login site: the login (form fields in the body or query) needs the recorded cookie "pre=1"
		// and sets "sid"; /page answers only to that sid.
		static void site(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				string fields = c.Request.HttpMethod == "POST" ? new StreamReader(c.Request.InputStream).ReadToEnd() : c.Request.Url.Query.TrimStart('?');
				Cookie pre = c.Request.Cookies["pre"], sid = c.Request.Cookies["sid"];
				string text = "denied";
				if (c.Request.Url.AbsolutePath == "/login" && fields == "user=a%e5&pass=b" && pre != null && pre.Value == "1")
				{
					c.Response.AppendHeader("Set-Cookie", "sid=s42; path=/");
					text = "ok";
				}
				else if (c.Request.Url.AbsolutePath == "/page" && sid != null && sid.Value == "s42")
					text = "secret";
				byte[] body = System.Text.Encoding.ASCII.GetBytes(text);
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}

		[Theory]
		[InlineData("post")]
		[InlineData("GET")]
		public void login_replays_form_and_keeps_session(string method)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string root = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(root);
			listener.Start();
			new Thread(() => site(listener)) { IsBackground = true }.Start();
			try
			{
				WebBrowserLoginSimulate.create();
				WebBrowserLoginData.LoginData data = new WebBrowserLoginData.LoginData
				{
					url = root + "form", action = root + "login", method = method, data = "user=a%e5&pass=b", cookie = "pre=1; other=x"
				};
				CookieContainer cookies = WebBrowserLoginSimulate.login(data);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(root + "page");
				request.CookieContainer = cookies;
				request.Timeout = 10000;
				using (WebResponse response = request.GetResponse())
					Assert.Equal("secret", new StreamReader(response.GetResponseStream()).ReadToEnd());
			}
			finally
			{
				listener.Close();
			}
		}

		public class owner { public WebBrowserLoginData.LoginData login; }

		[Fact]
		public void login_data_serializes_without_client_parameter()
		{
			WebBrowserLoginData.LoginData data = new WebBrowserLoginData.LoginData
			{
				url = "http://127.0.0.1/form", action = "http://127.0.0.1/login", method = "POST", data = "u=1", cookie = "a=b"
			};
			// as in the program: the client object holds the LoginData that points back at it
			data.clientParameter = new owner { login = data };
			XmlSerializer serializer = new XmlSerializer(typeof(WebBrowserLoginData.LoginData));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, data);
			WebBrowserLoginData.LoginData back = (WebBrowserLoginData.LoginData)serializer.Deserialize(new StringReader(writer.ToString()));
			Assert.Equal(new[] { data.url, data.action, data.method, data.data, data.cookie }, new[] { back.url, back.action, back.method, back.data, back.cookie });
			Assert.Null(back.clientParameter);
		}
	}
}
