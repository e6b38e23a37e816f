using System;
using pelvatia.sys.dataStructure;
using pelvatia.sys.web.html;

namespace pelvatia.sys.example
{
	/// <summary>
	/// Writes the head of a page as a caller of pelvatia.sys would.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			string title = args.Length > 0 ? args[0] : "Tom & Jerry's <page>";
			Console.Write(code.getHtml(code.docType.xhtml1_strict));
			Console.WriteLine("<html><head>");
			Console.Write(code.getHtml(code.charsetType.utf8));
			Console.WriteLine("<title>" + _string.html(title) + "</title>");
			Console.Write(code.jsFile("site.js"));
			Console.Write(code.cssFile("site.css"));
			Console.Write(code.javascriptStart + "var title = '" + _string.jsSingleQuote(title) + "';" + code.javascriptEnd);
			Console.WriteLine("</head><body></body></html>");
		}
	}
}
