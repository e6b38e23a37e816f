using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using MoreFoundClass.Communication;
using Xunit;

namespace Tests.MoreFoundClassTests
{
    public class BrowserImportTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "browserimport" + Guid.NewGuid().ToString("N"));
        readonly string places, chrome;

        public BrowserImportTests()
        {
            BrowserClass.FavoritesFolder = Path.Combine(root, "Favorites");
            BrowserClass.AppDataFolder = Path.Combine(root, "Roaming");
            BrowserClass.LocalAppDataFolder = Path.Combine(root, "Local");
            Directory.CreateDirectory(Path.Combine(BrowserClass.FavoritesFolder, "Sub"));
            File.WriteAllText(Path.Combine(BrowserClass.FavoritesFolder, "Sub", "IE Page.url"), "[InternetShortcut]\r\nURL=http://ie.example.com/\r\n");
            string profile = Path.Combine(BrowserClass.AppDataFolder, "Mozilla", "Firefox", "Profiles", "x.default");
            Directory.CreateDirectory(profile);
            places = Path.Combine(profile, "places.sqlite");
            Exec(places, "CREATE TABLE moz_places (id INTEGER PRIMARY KEY, url TEXT, title TEXT, visit_count INTEGER)");
            Exec(places, "CREATE TABLE moz_bookmarks (id INTEGER PRIMARY KEY, type INTEGER, fk INTEGER, title TEXT)");
            Exec(places, "INSERT INTO moz_places VALUES (1, $0, $1, 3), (2, $2, $3, 0), (3, $4, $5, 0)",
                "http://fox.example.com/", "Fox Place", "https://fox.example.org/b", "Unvisited", "place:sort=8", "Smart");
            Exec(places, "INSERT INTO moz_bookmarks VALUES (10, 2, NULL, $0), (11, 1, 1, NULL), (12, 1, 2, $1), (13, 1, 3, $2)", "Menu", "Fox B", "Smart");
            chrome = Path.Combine(BrowserClass.LocalAppDataFolder, "Google", "Chrome", "User Data", "Default");
            Directory.CreateDirectory(chrome);
            File.WriteAllText(Path.Combine(chrome, "Bookmarks"), "{\"roots\":{\"bookmark_bar\":{\"children\":[{\"name\":\"Chrome A\",\"type\":\"url\",\"url\":\"http://chrome.example.com/a\"},"
                + "{\"children\":[{\"name\":\"Chrome Deep\",\"type\":\"url\",\"url\":\"https://chrome.example.com/deep\"}],\"name\":\"F\",\"type\":\"folder\"}],\"name\":\"Bar\",\"type\":\"folder\"},"
                + "\"other\":{\"children\":[],\"name\":\"Other\",\"type\":\"folder\"}},\"version\":1}");
            Exec(Path.Combine(chrome, "History"), "CREATE TABLE urls (id INTEGER PRIMARY KEY, url TEXT, title TEXT)");
            Exec(Path.Combine(chrome, "History"), "INSERT INTO urls VALUES (1, $0, $1)", "http://chrome.example.com/seen", "Seen");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        static void Exec(string file, string sql, params object[] args)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + i, args[i]);
                cmd.ExecuteNonQuery();
            }
        }

        static string[] Read(UrlRecord[] records)
        {
            return records.Select(r => r.Title + "|" + r.Url.AbsoluteUri).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void FavouritesAreReadFromEachInstalledBrowser()
        {
            Assert.Equal(new[] { BrowserType.IE, BrowserType.Firefox, BrowserType.Chrome }, BrowserClass.GetAllBrowerType());
            Assert.Equal(new[] { "IE Page|http://ie.example.com/" }, Read(HistoryCollection.GetFavoritesRecord(BrowserType.IE)));
            // Folders and place: queries are no pages; a bookmark without a title takes its page's title.
            Assert.Equal(new[] { "Fox B|https://fox.example.org/b", "Fox Place|http://fox.example.com/" }, Read(HistoryCollection.GetFavoritesRecord(BrowserType.Firefox)));
            Assert.Equal(new[] { "Chrome A|http://chrome.example.com/a", "Chrome Deep|https://chrome.example.com/deep" }, Read(HistoryCollection.GetFavoritesRecord(BrowserType.Chrome)));
            Assert.Empty(HistoryCollection.GetFavoritesRecord(BrowserType.None));
        }

        [Fact]
        public void HistoryHoldsVisitedPagesOfAllBrowsers()
        {
            Assert.Equal(new[] { "Fox Place|http://fox.example.com/", "Seen|http://chrome.example.com/seen" }, Read(HistoryCollection.GetAllRecord()));
        }

        [Fact]
        public void LockedOrAbsentStoreGivesEmptyList()
        {
            using (SqliteConnection running = new SqliteConnection("Data Source=" + places + ";Pooling=False"))
            {
                running.Open();
                SqliteCommand cmd = running.CreateCommand();
                cmd.CommandText = "BEGIN EXCLUSIVE";
                cmd.ExecuteNonQuery();
                Assert.Empty(HistoryCollection.GetFavoritesRecord(BrowserType.Firefox));
            }
            Directory.Delete(Path.Combine(BrowserClass.AppDataFolder, "Mozilla"), true);
            File.Delete(Path.Combine(chrome, "Bookmarks"));
            Assert.Empty(HistoryCollection.GetFavoritesRecord(BrowserType.Firefox));
            Assert.Empty(HistoryCollection.GetFavoritesRecord(BrowserType.Chrome));
            Assert.DoesNotContain(BrowserType.Firefox, BrowserClass.GetAllBrowerType());
        }
    }
}
