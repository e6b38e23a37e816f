using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace MoreFoundClass.Data
{
    public static class CommonMethod
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>The search page a keyword watch fetches; {0} is the escaped keyword.</summary>
        public static string KeywordSearchUrl = "https://www.baidu.com/s?ie=utf-8&wd={0}";

        /// <summary>
        /// Copies every public settable property that is not null in source onto target, so a
        /// template with no Url leaves the target's Url.
        /// </summary>
        public static void ClonePropertiesTo(object source, object target)
        {
            foreach (PropertyInfo p in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetSetMethod() == null || p.GetIndexParameters().Length != 0 || !p.DeclaringType.IsInstanceOfType(target))
                    continue;
                object value = p.GetValue(source, null);
                if (value != null)
                    p.SetValue(target, value, null);
            }
        }

        public static DateTime SecondsToDateTime(int seconds)
        {
            return Epoch.AddSeconds(seconds).ToLocalTime();
        }

        public static int DateTimeToSeconds(string dateTime)
        {
            return (int)(DateTime.Parse(dateTime, CultureInfo.CurrentCulture).ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>Display width: a character past Latin-1 (e.g. Chinese) counts 2.</summary>
        public static int GetTextLength(string text)
        {
            int length = 0;
            foreach (char c in text ?? "")
                length += c > 0xFF ? 2 : 1;
            return length;
        }

        /// <summary>The absolute http address of url ("http://" added where it has no scheme), or null.</summary>
        public static Uri GetUriFromUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;
            url = url.Trim();
            if (url.IndexOf("://", StringComparison.Ordinal) < 0)
                url = "http://" + url;
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null;
        }

        public static Uri GetUriFromKeyword(string keyword)
        {
            return new Uri(string.Format(KeywordSearchUrl, Uri.EscapeDataString(keyword.Trim())));
        }

        /// <summary>Whether two addresses name the same page, ignoring case and a trailing slash.</summary>
        public static bool UrlCompare(string url1, string url2)
        {
            Uri a = GetUriFromUrl(url1), b = GetUriFromUrl(url2);
            return a != null && b != null && string.Equals(a.AbsoluteUri.TrimEnd('/'), b.AbsoluteUri.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class PathAndFileName
    {
        /// <summary>The user's data folder.</summary>
        public static string UserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvoLio");

        public static string GetUserPathFile(string fileName)
        {
            Directory.CreateDirectory(UserPath);
            return Path.Combine(UserPath, fileName);
        }

        /// <summary>Cache file name (without extension) for the content of url.</summary>
        public static string GetBasePath(string url)
        {
            string folder = GetUserPathFile("Cache");
            Directory.CreateDirectory(folder);
            using (MD5 md5 = MD5.Create())
                return Path.Combine(folder, BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", ""));
        }
    }
}
