using System.Text.RegularExpressions;

namespace MoreFoundClass.Data
{
    public static class RegularExps
    {
        const string Rest = @"(:\d{1,5})?([/?#]\S*)?\z";
        static readonly Regex Url = new Regex(@"^https?://[\w-]+(\.[\w-]+)*" + Rest, RegexOptions.IgnoreCase);
        static readonly Regex SchemeOptionalUrl = new Regex(@"^(https?://)?(([\w-]+\.)+[a-z]{2,}|(\d{1,3}\.){3}\d{1,3})" + Rest, RegexOptions.IgnoreCase);
        static readonly Regex Text = new Regex(@"\p{L}");
        static readonly Regex Keyword = new Regex(@"^[\p{L}\p{N}][\p{L}\p{N} _+#.-]{0,29}\z");

        /// <summary>An http(s) address with its scheme.</summary>
        public static bool UrlReg(string url) { return url != null && Url.IsMatch(url) && CommonMethod.GetUriFromUrl(url) != null; }

        /// <summary>An http(s) address whose scheme may be left out, e.g. "www.example.com".</summary>
        public static bool UrlReg2(string url) { return url != null && SchemeOptionalUrl.IsMatch(url) && CommonMethod.GetUriFromUrl(url) != null; }

        /// <summary>Text that holds a letter (not just digits, dates or signs).</summary>
        public static bool TextReg(string text) { return text != null && Text.IsMatch(text); }

        /// <summary>1 to 30 letters, digits, spaces or _+#.- beginning with a letter or digit.</summary>
        public static bool KeywordReg(string keyword) { return keyword != null && Keyword.IsMatch(keyword); }
    }
}
