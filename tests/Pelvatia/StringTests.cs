using System.Collections.Generic;
using pelvatia.sys.collections.generic;
using pelvatia.sys.dataStructure;
using pelvatia.sys.web.html;
using Xunit;

namespace Tests.Pelvatia
{
	public class StringTests
	{
		[Fact]
		public void EscapesAndFilters()
		{
			Assert.Equal(@"it\'s a \\", _string.jsSingleQuote(@"it's a \"));
			Assert.Equal(@"say \""hi\""", _string.jsDoubleQuote("say \"hi\""));
			Assert.Equal("a b c", _string.jsSingleQuoteFilter("a'b\\c"));
			Assert.Equal("a\\nb\\r\\nc", _string.jsDoubleQuoteNewline("a\nb\r\nc"));
			Assert.Equal("a b c", _string.jsNewlineFilter("a\r\nb\nc"));
			Assert.Equal("&lt;a&nbsp;href=&quot;x&quot;&gt;&amp;&#39;", _string.html("<a href=\"x\">&'"));
			Assert.Equal(@"a\.b\(c\)\*", _string.toRegex("a.b(c)*"));
			Assert.Equal(@"C:\\d\.txt", _string.toRegex(@"C:\d.txt"));
			Assert.Null(_string.html(null));
			Assert.Equal(string.Empty, _string.jsSingleQuote(string.Empty));
		}

		[Fact]
		public void UrlHelpers()
		{
			Assert.Equal("http://www.a.com/", _string.getDomain("HTTP://Www.A.com/Dir/Page.html"));
			Assert.Equal("http://www.a.com/Dir/", _string.getUrlDirectory("HTTP://Www.A.com/Dir/Page.html"));
			Assert.Equal("http://a.com/", _string.getUrlDirectory("http://a.com"));
			Assert.Null(_string.getDomain("www.a.com/x"));
		}

		[Fact]
		public void PadCountAndIndex()
		{
			Assert.Equal("007", _string.padLeftChar("7", 3, '0'));
			Assert.Equal("345", _string.padLeftChar("12345", 3, '0'));
			Assert.Equal(2, _string.subCount("aaaa", "aa", 0));
			Assert.Equal(3, _string.subCount("a,b,c,d", ',', 0));
			Assert.Equal(4, _string.indexOf("a-b-c", new[] { "a", "c" }, 0));
			Assert.Equal(-1, _string.indexOf("a-b-c", new[] { "c", "a" }, 0));
			Assert.Equal(1, _string.nearIndexOf("x;y,z", new[] { ',', ';' }, 0));
			Assert.Equal(3, _string.nearIndexOf("abc..d-", new[] { "..", "-" }, 0));
			Assert.Equal(-1, _string.nearIndexOf("abc", new[] { "x", "y" }, 0));
		}

		[Fact]
		public void NumbersAndBinary()
		{
			Assert.True(_string.isNumber("0123"));
			Assert.False(_string.isNumber("12a"));
			Assert.False(_string.isNumber("１２"));
			Assert.Equal(5L, _string.binaryToNumber("101"));
			Assert.Equal(0L, _string.binaryToNumber("102"));
			Assert.True(_string.isBinary("0110"));
			Assert.False(_string.isBinary(""));
			Assert.Equal(new[] { 1, -2, 3 }, _string.splitInt("1,-2,3", ','));
			Assert.Null(_string.splitInt("1,,2", ','));
		}

		[Fact]
		public void SplitJoinNumberDropsZerosAndFailsWhole()
		{
			Assert.Equal("7-8", _string.splitJoinNumber("007,8", ',', "-"));
			Assert.Equal("78", _string.splitJoinNumber("007,8", ',', null));
			Assert.Equal("1, 2, 3", _string.splitJoinNumber("01::2::3", "::", ", "));
			Assert.Equal(string.Empty, _string.splitJoinNumber("1,x,3", ',', "-"));
			Assert.Equal(string.Empty, _string.splitJoinNumber("1::", "::", "-"));
			string many = string.Join(",", new string[120]).Replace(",", "1,") + "x";
			Assert.Equal(string.Empty, _string.splitJoinNumber(many, ',', "-"));
			Assert.Equal(string.Empty, _string.splitJoinNumber(many, ',', ""));
		}

		[Fact]
		public void Char64RoundTripAndChar32()
		{
			Assert.Equal("00", _string.char64ToString(65UL));
			ulong[] value = { 0x0FEDCBA987654321UL, 0x0123456789ABCDEFUL, 0xFFUL };
			string text = _string.char64ToString(value);
			Assert.Equal(value, _string.toChar64(text));
			Assert.Equal(new[] { 1UL, 1UL }, _string.toChar64(_string.Char64ToString(1UL, 1UL)));
			Assert.Equal(new[] { 1UL, 1UL }, _string.toChar64(_string.char64ToString(new[] { 1UL, 1UL })));
			Assert.Empty(_string.toChar64(string.Empty));
			string hash = _string.toChar32("a somewhat longer text than thirteen characters", 13);
			Assert.Equal(13, hash.Length);
			Assert.NotEqual(hash, _string.toChar32("a somewhat longer text than thirteen characterz", 13));
			Assert.Equal(string.Empty, _string.toChar32(null, 13));
		}

		[Fact]
		public void MaxSubstring()
		{
			Assert.Equal(" substring ", _string.maxSubstring("the longest substring here", "a substring there", 2));
			Assert.Equal("abc", _string.maxSubstring("xxabcyy", "abc", 3));
			Assert.Null(_string.maxSubstring("abc", "xyz", 1));
			Assert.Null(_string.maxSubstring(null, "abc", 1));
			Assert.Null(_string.maxSubstring(string.Empty, "abc", 0));
			List<string> pieces = new List<string> { "aaa", "a" };
			list.insertAsLength(pieces, "bb", false);
			Assert.Equal(new[] { "aaa", "bb", "a" }, pieces);
		}

		[Fact]
		public void Gb2312Conversion()
		{
			// Both read the text's bytes in the default code page, UTF-8 under Mono.
			Assert.Equal("网页魔方", _string.utf8ToGb2312("网页魔方"));
			Assert.Equal("缃戦〉榄旀柟", _string.gb2312ToUtf8("网页魔方"));
			Assert.Equal("abc", _string.utf8ToGb2312("abc"));
			Assert.Null(_string.utf8ToGb2312(null));
			Assert.Equal(string.Empty, _string.gb2312ToUtf8(string.Empty));
		}

		[Fact]
		public void PageHead()
		{
			Assert.StartsWith("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\"", code.getHtml(code.docType.xhtml1_strict));
			Assert.Contains("xhtml11.dtd\"\n>", code.getHtml(code.docType.xhtml11).Replace("\r", ""));
			Assert.Equal(code.getHtml(code.docType.xhtml1_transitional), code.getHtml((code.docType)9));
			Assert.Contains("charset=gb2312", code.getHtml(code.charsetType.gb2312));
			Assert.Equal(string.Empty, code.getHtml((code.charsetType)5));
			Assert.Contains("src=\"js/a.js\"", code.jsFile("a.js"));
			Assert.Contains("<link rel=\"stylesheet\" type=\"text/css\" href=\"css/a.css\" />", code.cssFile("a.css"));
		}
	}
}
