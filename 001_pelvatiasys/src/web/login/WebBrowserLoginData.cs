using System.Xml.Serialization;

namespace pelvatia.sys
{
	public static class WebBrowserLoginData
	{
		/// <summary>
		/// A login form as the user submitted it: what WebBrowserLoginSimulate.login posts again.
		/// </summary>
		public class LoginData
		{
			/// <summary>
			/// Handed back to the transcribe callback only. The caller's object usually holds this
			/// LoginData again, so it is not saved with it.
			/// </summary>
			[XmlIgnore]
			public object clientParameter;
			/// <summary>The page that held the form; its cookies belong to this address.</summary>
			public string url;
			/// <summary>The form's action, absolute.</summary>
			public string action;
			/// <summary>GET or POST.</summary>
			public string method;
			/// <summary>The form's fields, url-encoded in the page's charset.</summary>
			public string data;
			/// <summary>document.cookie of the page when the form was submitted.</summary>
			public string cookie;
		}
	}
}
