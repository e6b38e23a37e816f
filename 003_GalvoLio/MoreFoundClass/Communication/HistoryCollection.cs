using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.Win32;

namespace MoreFoundClass.Communication
{
    /// <summary>
    /// 读取浏览器的收藏夹和历史记录
    /// </summary>
    public static class HistoryCollection
    {
        const string FirefoxFavorites = "SELECT COALESCE(b.title, p.title), p.url FROM moz_bookmarks b JOIN moz_places p ON p.id = b.fk WHERE b.type = 1";
        const string FirefoxHistory = "SELECT title, url FROM moz_places WHERE visit_count > 0";
        const string ChromeHistory = "SELECT title, url FROM urls";

        /// <summary>
        /// 获取浏览器的收藏夹；数据文件不存在或被浏览器锁住时为空
        /// </summary>
        public static UrlRecord[] GetFavoritesRecord(BrowserType browserType)
        {
            List<UrlRecord> records = new List<UrlRecord>();
            if (((int)browserType & 0x0f) != 0 && Directory.Exists(BrowserClass.FavoritesFolder))
            {
                foreach (string file in Directory.GetFiles(BrowserClass.FavoritesFolder, "*.url", SearchOption.AllDirectories))
                {
                    string line = File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith("URL=", StringComparison.OrdinalIgnoreCase));
                    Add(records, Path.GetFileNameWithoutExtension(file), line?.Substring(4));
                }
            }
            if (((int)browserType & 0xf0) != 0)
            {
                foreach (string places in FirefoxPlaces()) ReadSqlite(places, FirefoxFavorites, records);
            }
            string bookmarks = Path.Combine(BrowserClass.ChromeUserData, "Default", "Bookmarks");
            if (((int)browserType & 0x3fff00) != 0 && File.Exists(bookmarks))
            {
                using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(File.ReadAllBytes(bookmarks), XmlDictionaryReaderQuotas.Max))
                {
                    foreach (XElement node in XElement.Load(reader).Descendants("type").Where(t => t.Value == "url").Select(t => t.Parent))
                    {
                        Add(records, (string)node.Element("name"), (string)node.Element("url"));
                    }
                }
            }
            return records.ToArray();
        }

        /// <summary>
        /// 获取所有浏览器访问过的网址
        /// </summary>
        public static UrlRecord[] GetAllRecord()
        {
            List<UrlRecord> records = new List<UrlRecord>();
            using (RegistryKey typed = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs"))
            {
                if (typed != null)
                {
                    foreach (string name in typed.GetValueNames()) Add(records, null, typed.GetValue(name) as string);
                }
            }
            foreach (string places in FirefoxPlaces()) ReadSqlite(places, FirefoxHistory, records);
            ReadSqlite(Path.Combine(BrowserClass.ChromeUserData, "Default", "History"), ChromeHistory, records);
            return records.ToArray();
        }

        static IEnumerable<string> FirefoxPlaces()
        {
            return Directory.Exists(BrowserClass.FirefoxProfiles)
                ? Directory.GetDirectories(BrowserClass.FirefoxProfiles).Select(d => Path.Combine(d, "places.sqlite")).Where(File.Exists)
                : Enumerable.Empty<string>();
        }

        static void ReadSqlite(string file, string sql, List<UrlRecord> records)
        {
            if (!File.Exists(file)) return;
            try
            {
                // A browser that is running keeps its database locked: give up after a second.
                using (SqliteConnection conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Mode = SqliteOpenMode.ReadOnly, Pooling = false, DefaultTimeout = 1 }.ToString()))
                {
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = sql;
                    List<UrlRecord> read = new List<UrlRecord>();
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read()) Add(read, reader.IsDBNull(0) ? null : reader.GetString(0), reader.GetString(1));
                    }
                    records.AddRange(read);
                }
            }
            catch (SqliteException)
            {
            }
        }

        static void Add(List<UrlRecord> records, string title, string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                records.Add(new UrlRecord(string.IsNullOrEmpty(title) ? url : title, uri));
            }
        }
    }
}
