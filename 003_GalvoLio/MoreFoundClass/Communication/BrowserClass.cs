using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace MoreFoundClass.Communication
{
    /// <summary>
    /// 本机安装的浏览器
    /// </summary>
    public static class BrowserClass
    {
        /// <summary>
        /// 浏览器数据所在的文件夹：%APPDATA%、%LOCALAPPDATA% 和 IE 收藏夹
        /// </summary>
        public static string AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public static string LocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static string FavoritesFolder = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);

        internal static string FirefoxProfiles => Path.Combine(AppDataFolder, "Mozilla", "Firefox", "Profiles");
        internal static string ChromeUserData => Path.Combine(LocalAppDataFolder, "Google", "Chrome", "User Data");

        /// <summary>
        /// 获取本机有数据文件夹的浏览器
        /// </summary>
        public static BrowserType[] GetAllBrowerType()
        {
            List<BrowserType> types = new List<BrowserType>();
            if (Directory.Exists(FavoritesFolder)) types.Add(BrowserType.IE);
            if (Directory.Exists(FirefoxProfiles)) types.Add(BrowserType.Firefox);
            if (Directory.Exists(ChromeUserData)) types.Add(BrowserType.Chrome);
            return types.ToArray();
        }

        /// <summary>
        /// 系统默认浏览器，注册表中没有时为 None
        /// </summary>
        public static BrowserType DefaultBrowser
        {
            get
            {
                string name = (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Clients\StartMenuInternet", "", null)
                    ?? Registry.GetValue(@"HKEY_CLASSES_ROOT\http\shell\open\command", "", null)) as string;
                name = (name ?? "").ToLowerInvariant();
                if (name.Contains("firefox")) return BrowserType.Firefox;
                if (name.Contains("chrome")) return BrowserType.Chrome;
                if (name.Contains("iexplore")) return BrowserType.IE;
                return BrowserType.None;
            }
        }
    }
}
