/*
 * Fills the DOCTYPE and charset lookup arrays used by getHtml once, when the class is first used.
 * Each array is sized as the highest enum value reported by _enum.getMaxValue plus one. The
 * constructor writes one string per enum member, then runs _enum.checkEnum over each array, and a
 * result other than -1 is reported through debug.throwException with that enum value named.
 */
using pelvatia.sys.dataStructure;
using pelvatia.sys.exception;

using self = pelvatia.sys.web.html.code;
using System.Reflection;

namespace pelvatia.sys.web.html
{
	public static partial class code
	{
		/// <summary>
		/// Field initializers run before the static constructor body, so both arrays exist when it
		/// fills them.
		/// </summary>
		static readonly string[] __html = new string[_enum.getMaxValue(typeof(docType), -1) + 1];
		static readonly string[] __charset = new string[_enum.getMaxValue(typeof(charsetType), -1) + 1];

		static code()
		{
			__charset[(int)charsetType.utf8] = "utf-8";
			__charset[(int)charsetType.gb2312] = "gb2312";

			int r;
			if ((r = _enum.checkEnum<string>(typeof(charsetType), __charset, null, -1)) != -1)
				debug.throwException(MethodBase.GetCurrentMethod(),
					@"code.charsetType某个枚举值定义大于启始字符串数组的长度：" + ((charsetType)r).ToString());

			__html[(int)docType.xhtml1_transitional] = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN""
	""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd""
";
			__html[(int)docType.xhtml1_strict] = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN""
	""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd""
";
			__html[(int)docType.xhtml1_frameset] = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Frameset//EN""
	""http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd""
";
			__html[(int)docType.xhtml11] = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.1//EN""
	""http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd""
";
			if ((r = _enum.checkEnum<string>(typeof(docType), __html, null, -1)) != -1)
				debug.throwException(MethodBase.GetCurrentMethod(),
					@"code.docType某个枚举值定义大于启始字符串数组的长度：" + ((docType)r).ToString());
		}
	}
}
