/*
 * Builds XHTML page fragments as strings: CDATA, script and style wrapper pairs, a DOCTYPE picked
 * by docType, a charset meta tag picked by charsetType, and script or stylesheet tags under js/
 * and css/. Both getHtml overloads index arrays filled by the static constructor in
 * code.members.cs, using each enum value's integer as the slot.
 */
using System;
using pelvatia.sys.dataStructure;
using pelvatia.sys.exception;

using self = pelvatia.sys.web.html.code;

namespace pelvatia.sys.web.html
{
	public static partial class code
	{
		public const string notesStart = @"
<![CDATA[
";
		public const string notesEnd = @"
]]>
";
		public const string javascriptStart = @"
<script language='javascript' type='text/javascript'>
//<![CDATA[
";
		public const string javascriptEnd = @"
//]]>
</script>
";
		public const string styleStart = @"
<style type='text/css'>
<![CDATA[
";
		public const string styletEnd = @"
]]>
</style>
";
		#region doctype
		public static string getHtml(docType type)
		{
			int index = (int)type;
			// Out-of-range values fall back to slot 0, so (docType)9 gives the xhtml1_transitional
			// declaration.
			if (index < 0 || index >= __html.Length)
				index = 0;
			return __html[index] +
				@">
<!--xhtml document-->
<!--coded with totrue5.1-->
";
		}

		public enum docType
		{
			xhtml1_transitional,
			xhtml1_strict,
			xhtml1_frameset,
			xhtml11
		}
		#endregion

		#region charset
		public static string getHtml(charsetType type)
		{
			int index = (int)type;
			// Too-large values become -1 and negative ones stay negative, so either returns an
			// empty string instead of a meta tag.
			if (index >= __charset.Length)
				index = -1;
			if (index >= 0)
				return @"<meta http-equiv=""Content-Type""
	content=""text/html; charset=" + __charset[index] + @""" />
";
			return string.Empty;
		}

		public enum charsetType
		{
			utf8, gb2312
		}
		#endregion

		public static string jsFile(string fileName)//带后缀的文件名参数
		{
			return @"
<script type=""text/javascript"" src=""js/" + fileName + @"""></script>
";
		}

		public static string cssFile(string fileName)//带后缀的文件名参数
		{
			return @"
<!--link rel=""stylesheet"" type=""text/css"" href=""css/" + fileName + @""" /-->
<link rel=""stylesheet"" type=""text/css"" href=""css/" + fileName + @""" />
";
		}
	}
}
