using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using MoreFoundClass.Analyst;
using MoreFoundClass.Data;

namespace GalvoLio
{
    /// <summary>
    /// The menu commands shared by the main window, its grids, the tray menu and the balloon tip.
    /// Grid commands act on the selected rows; single-page commands on the active row.
    /// </summary>
    public class CommonCommands
    {
        private static CommonCommands _instance = new CommonCommands();
        public static CommonCommands Instance { get { return _instance; } }

        private static readonly Regex HtmlToken = new Regex(@"(<script.*?</script>|<style.*?</style>|<!--.*?-->|<[^>]*>)|([^<]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex HeadTag = new Regex(@"<head[^>]*>", RegexOptions.IgnoreCase);

        private static MFData MainData { get { return MainDataClass.MainData; } }
        private static Config Setting { get { return MainDataClass.MainData.SettingConfig; } }

        /// <summary>
        /// A context menu is not in the window's tree, so it gets the window's bindings to run
        /// its items' commands.
        /// </summary>
        public void CopyCommands(Window win, ContextMenu menu)
        {
            foreach (CommandBinding binding in win.CommandBindings)
                menu.CommandBindings.Add(binding);
        }

        public void SaveToXml()
        {
            Save();
        }

        private bool Save()
        {
            try
            {
                MainData.Save();
                return true;
            }
            catch (Exception ex)
            {
                MFLogWriter.Instance.WriteLog("SaveToXml " + ex.Message);
                return false;
            }
        }

        #region grid rows

        private static IEnumerable<DataRecord> SelectedRecords(XamDataGrid grid)
        {
            List<DataRecord> records = grid.SelectedItems.Records.OfType<DataRecord>().ToList();
            if (records.Count == 0 && grid.ActiveRecord is DataRecord)
                records.Add((DataRecord)grid.ActiveRecord);
            return records;
        }

        private static List<HttpPage> SelectedPages(XamDataGrid grid)
        {
            return SelectedRecords(grid).Select(r => r.DataItem).OfType<HttpPage>().Distinct().ToList();
        }

        private static List<HttpGroup> SelectedGroups(XamDataGrid grid)
        {
            return SelectedRecords(grid).Select(r => r.DataItem).OfType<HttpGroup>().Distinct().ToList();
        }

        private static HttpPage ActivePage(XamDataGrid grid)
        {
            DataRecord record = grid.ActiveRecord as DataRecord;
            return record == null ? null : record.DataItem as HttpPage;
        }

        private static HttpGroup ActiveGroup(XamDataGrid grid)
        {
            DataRecord record = grid.ActiveRecord as DataRecord;
            return record == null ? null : record.DataItem as HttpGroup;
        }

        /// <summary>The group row a page row is shown under.</summary>
        private static HttpGroup GroupOf(DataRecord record)
        {
            return record.ParentDataRecord == null ? null : record.ParentDataRecord.DataItem as HttpGroup;
        }

        private static bool IsUserGroup(HttpGroup group)
        {
            return group != null && group.GroupType != GroupType.System;
        }

        private static bool Confirm(string text)
        {
            return new CustomMessageBoxYesNo(text, MainDataClass.WindowMain).ShowDialog() == true;
        }

        private static void Background(Action action)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { action(); }
                catch (Exception ex) { MFLogWriter.Instance.WriteLog("CommonCommands " + ex.Message); }
            });
        }

        #endregion

        #region CanExecute

        public bool HttpSelectCanExecute(XamDataGrid grid)
        {
            return grid != null && SelectedPages(grid).Count > 0;
        }

        public bool HttpMoveToCanExecute(XamDataGrid grid)
        {
            return HttpSelectCanExecute(grid);
        }

        public bool HttpCopyToCanExecute(XamDataGrid grid)
        {
            return HttpSelectCanExecute(grid);
        }

        public bool HttpActiveCanExecute(XamDataGrid grid)
        {
            return grid != null && ActivePage(grid) != null;
        }

        public bool NavigateToCanExecute(XamDataGrid grid)
        {
            return HttpActiveCanExecute(grid);
        }

        public bool HttpNavToCanExecute(XamDataGrid grid)
        {
            return grid != null && ActivePage(grid) != null && ActivePage(grid).Url != null;
        }

        /// <summary>A page whose address names a feed (rss, atom or .xml).</summary>
        public bool HttpRssCanExecute(XamDataGrid grid)
        {
            if (!HttpNavToCanExecute(grid))
                return false;
            string url = ActivePage(grid).Url.ToLowerInvariant();
            return url.Contains("rss") || url.Contains("atom") || url.EndsWith(".xml");
        }

        public bool HttpLoginCanExecute(XamDataGrid grid)
        {
            return grid != null && ActivePage(grid) != null && ActivePage(grid).HttpLogin != null;
        }

        public bool HttpGroupSelectCanExecute(XamDataGrid grid)
        {
            return grid != null && SelectedGroups(grid).Count > 0;
        }

        /// <summary>Only the user's own groups can be renamed.</summary>
        public bool HttpGroupActiveCanExecute(XamDataGrid grid)
        {
            return grid != null && IsUserGroup(ActiveGroup(grid));
        }

        #endregion

        #region application

        /// <summary>
        /// Asks how to close while ShowCloseWarn is set, then exits (SelectClose) or hides the
        /// main window to the tray.
        /// </summary>
        public void AppCloseExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (Setting.ShowCloseWarn && new ExitConfirm(MainDataClass.WindowMain).ShowDialog() != true)
                return;
            if (Setting.SelectClose)
                MainDataClass.CloseAll();
            else
                MainDataClass.WindowMain.Hide();
        }

        public void AppCloseAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            MainDataClass.CloseAll();
        }

        public void AppSaveExecute(object sender, ExecutedRoutedEventArgs e)
        {
            new CustomMessageBoxSure(Save() ? "保存成功!" : "保存失败!", MainDataClass.WindowMain).ShowDialog();
        }

        public void AppSaveSilenceExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Save();
        }

        public void AppSetupConfigExecute(object sender, ExecutedRoutedEventArgs e)
        {
            new ConfigWindow() { Owner = MainDataClass.WindowMain }.ShowDialog();
        }

        public void AppHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            new CustomMessageBoxSure("在输入框中输入网址或关键词后回车即可添加监视;有更新时,托盘图标闪烁并在字幕中滚动显示,"
                + "点击托盘图标查看更新内容。右键点击网页或分组可进行更多操作。", MainDataClass.WindowMain).ShowDialog();
        }

        public void AppShowSubTitle(object sender, ExecutedRoutedEventArgs e)
        {
            Setting.ShowSubTitle = true;
        }

        public void AppCloseSubTitle(object sender, ExecutedRoutedEventArgs e)
        {
            Setting.ShowSubTitle = false;
        }

        public void AppEnableSoundAlert(object sender, ExecutedRoutedEventArgs e)
        {
            Setting.SoundTipsEnabled = true;
        }

        public void AppDisableSoundAlert(object sender, ExecutedRoutedEventArgs e)
        {
            Setting.SoundTipsEnabled = false;
        }

        /// <summary>The parameter is the keyword's watch page; without one, the keyword grid's active row.</summary>
        public void AppDeleteKeywordExecute(object sender, ExecutedRoutedEventArgs e)
        {
            HttpPage page = e.Parameter as HttpPage ?? ActivePage(MainDataClass.WindowMain.KeywordGrid);
            if (page != null && Confirm("确定删除关键词\"" + page.Title + "\"?"))
                MainData.RemovePage(page);
        }

        /// <summary>Opens the link of a keyword-log entry.</summary>
        public void GoToPageExecute(object sender, ExecutedRoutedEventArgs e)
        {
            string href = e.Parameter as string;
            if (!string.IsNullOrEmpty(href))
                MainDataClass.Instance.ExecuteUri(href);
        }

        public void OpenLogFile(object sender, ExecutedRoutedEventArgs e)
        {
            MainDataClass.Instance.ExecuteUri(MFLogWriter.Instance.FileName);
        }

        private static string LocationFile { get { return PathAndFileName.GetUserPathFile("location.txt"); } }

        /// <summary>Puts the main window where it was last closed, if the whole window is still on the screen.</summary>
        public void AppLoadLocationExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!File.Exists(LocationFile))
                    return;
                Rect rect = Rect.Parse(File.ReadAllText(LocationFile).Trim());
                Rect screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                    SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
                if (rect.IsEmpty || !screen.Contains(rect))
                    return;
                Window win = MainDataClass.WindowMain;
                win.Left = rect.Left;
                win.Top = rect.Top;
                win.Width = rect.Width;
                win.Height = rect.Height;
            }
            catch (Exception ex)
            {
                MFLogWriter.Instance.WriteLog("AppLoadLocation " + ex.Message);
            }
        }

        public void AppSaveLocationExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Window win = MainDataClass.WindowMain;
                File.WriteAllText(LocationFile, new Rect(win.Left, win.Top, win.ActualWidth, win.ActualHeight).ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                MFLogWriter.Instance.WriteLog("AppSaveLocation " + ex.Message);
            }
        }

        #endregion

        #region pages

        public void HttpAppendExecute(object sender, ExecutedRoutedEventArgs e)
        {
            new AddPageWindow(MainDataClass.WindowMain) { SelectPageIndex = 0 }.ShowDialog();
        }

        public void HttpModifyExecute(XamDataGrid grid)
        {
            HttpPage page = ActivePage(grid);
            if (page != null)
                new ModifyPageWindow(page, MainDataClass.WindowMain).ShowDialog();
        }

        public void HttpDeleteExecute(XamDataGrid grid)
        {
            List<HttpPage> pages = SelectedPages(grid);
            if (pages.Count == 0 || !Confirm("确定删除选中的" + pages.Count + "项?"))
                return;
            foreach (HttpPage page in pages)
                MainData.RemovePage(page);
        }

        /// <summary>Takes the selected pages out of the user group they are shown in; they stay watched.</summary>
        public void HttpDeleteFromGroupExecute(XamDataGrid grid)
        {
            foreach (DataRecord record in SelectedRecords(grid).ToList())
            {
                HttpGroup group = GroupOf(record);
                if (record.DataItem is HttpPage && IsUserGroup(group))
                    group.Items.Remove(record.DataItem as HttpPage);
            }
        }

        public void HttpCopyToExecute(XamDataGrid grid, ExecutedRoutedEventArgs e)
        {
            HttpGroup target = e.Parameter as HttpGroup;
            if (!IsUserGroup(target))
                return;
            foreach (HttpPage page in SelectedPages(grid))
                if (!target.Items.Contains(page))
                    target.Items.Add(page);
        }

        public void HttpMoveToExecute(XamDataGrid grid, ExecutedRoutedEventArgs e)
        {
            HttpMoveToExecute(grid, e.Parameter as HttpGroup);
        }

        /// <summary>Moves the selected pages into the group, out of the user group each was shown in.</summary>
        public void HttpMoveToExecute(XamDataGrid grid, HttpGroup target)
        {
            if (!IsUserGroup(target))
                return;
            foreach (DataRecord record in SelectedRecords(grid).ToList())
            {
                HttpPage page = record.DataItem as HttpPage;
                if (page == null)
                    continue;
                HttpGroup source = GroupOf(record);
                if (IsUserGroup(source) && source != target)
                    source.Items.Remove(page);
                if (!target.Items.Contains(page))
                    target.Items.Add(page);
            }
        }

        /// <summary>Sleeping pages are not checked until they are set waiting again.</summary>
        public void HttpToSleepingExecute(XamDataGrid grid)
        {
            SelectedPages(grid).ForEach(p => p.WatchState = WatchState.Unwatch);
        }

        public void HttpToWaitingExecute(XamDataGrid grid)
        {
            SelectedPages(grid).ForEach(p => p.WatchState = WatchState.Watch);
        }

        public void HttpReadStateExecute(XamDataGrid grid, ReadState state)
        {
            SelectedPages(grid).ForEach(p => p.ReadState = state);
        }

        public void HttpUpdateExecute(XamDataGrid grid)
        {
            List<HttpPage> pages = SelectedPages(grid);
            Background(() => pages.ForEach(p => MainData.BackGroundTasksPool.CheckPage(p)));
        }

        public void HttpUpdateAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Background(() => MainData.BackGroundTasksPool.RunOnce());
        }

        /// <summary>Selects every page row of every group.</summary>
        public void HttpSelectAllExecute(XamDataGrid grid)
        {
            SelectPages(grid.Records);
        }

        private static void SelectPages(IEnumerable<Record> records)
        {
            foreach (Record record in records)
            {
                DataRecord data = record as DataRecord;
                if (data != null && data.DataItem is HttpPage)
                    record.IsSelected = true;
                if (data != null && data.HasChildren)
                    SelectPages(data.ChildRecords);
                else if (record is ExpandableFieldRecord && record.HasChildren)
                    SelectPages(((ExpandableFieldRecord)record).ChildRecords);
            }
        }

        /// <summary>true: only new text that holds a keyword marks the page unread.</summary>
        public void HttpMarkKeywordExecute(XamDataGrid grid, bool onlyKeyword)
        {
            SelectedPages(grid).ForEach(p => p.MarkKeyword = onlyKeyword);
        }

        /// <summary>true: only new text that holds a keyword is shown in tips and the subtitle.</summary>
        public void HttpAlertKeywordExecute(XamDataGrid grid, bool onlyKeyword)
        {
            SelectedPages(grid).ForEach(p => p.AlertKeyword = onlyKeyword);
        }

        public void HttpSubTitleChangeExecute(XamDataGrid grid, bool show)
        {
            SelectedPages(grid).ForEach(p => p.AddToSubTitle = show);
        }

        /// <summary>-1 puts the pages first in the subtitle, 0 takes that back.</summary>
        public void HttpSetPriority(XamDataGrid grid, int level)
        {
            List<HttpPage> pages = SelectedPages(grid);
            pages.ForEach(p => p.PriorityLevel = level);
            if (level != 0 && pages.Count > 0)
                new SetPriorityTip() { Owner = MainDataClass.WindowMain }.ShowDialog();
        }

        public void HttpReLoginExecute(XamDataGrid grid)
        {
            HttpPage page = ActivePage(grid);
            if (page != null && page.HttpLogin != null)
                MainDataClass.Instance.ReLogin(page.HttpLogin);
        }

        #endregion

        #region navigation

        /// <summary>Opens the active page as the user's browse habit says, and marks it read.</summary>
        public void NavigateToExecute(XamDataGrid grid)
        {
            HttpPage page = ActivePage(grid);
            if (page != null)
                NavigateToExecute(page);
        }

        public void NavigateToExecute(HttpPage page)
        {
            switch (Setting.BrowseHabit)
            {
                case BrowseHabit.Normal: ShowView(page, true); break;
                case BrowseHabit.Color: ShowView(page, false); break;
                default: MainDataClass.Instance.ExecuteUri(page.Url); break;
            }
            page.ReadState = ReadState.Read;
        }

        public void HttpDiffExecute(XamDataGrid grid)
        {
            HttpPage page = ActivePage(grid);
            if (page == null)
                return;
            ShowView(page, true);
            page.ReadState = ReadState.Read;
        }

        public void HttpMarkExecute(XamDataGrid grid)
        {
            HttpPage page = ActivePage(grid);
            if (page == null)
                return;
            HttpMarkExecute(page);
            page.ReadState = ReadState.Read;
        }

        /// <summary>Opens a copy of the page with its keywords marked.</summary>
        public void HttpMarkExecute(HttpPage page)
        {
            ShowView(page, false);
        }

        public void HttpUrlExecute(XamDataGrid grid)
        {
            HttpPage page = ActivePage(grid);
            if (page == null)
                return;
            MainDataClass.Instance.ExecuteUri(page.Url);
            page.ReadState = ReadState.Read;
        }

        /// <summary>
        /// Fetches the page in the background and opens a local copy with keywords in KeywordColor;
        /// with newest, text that was not there when this view was last opened gets NewContentColor.
        /// The page itself opens when it cannot be fetched.
        /// </summary>
        private void ShowView(HttpPage page, bool newest)
        {
            Background(() =>
            {
                string target = page.Url;
                try
                {
                    target = BuildView(page, newest);
                }
                catch (Exception ex)
                {
                    MFLogWriter.Instance.WriteLog("ShowView " + page.Url + " " + ex.Message);
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() => MainDataClass.Instance.ExecuteUri(target)));
            });
        }

        private static string BuildView(HttpPage page, bool newest)
        {
            string basePath = PathAndFileName.GetBasePath(page.Url);
            HashSet<string> seen = newest && File.Exists(basePath + ".txt") ? new HashSet<string>(File.ReadAllLines(basePath + ".txt")) : null;
            List<string> texts = new List<string>();
            string html = HtmlToken.Replace(BackGroundTasksPool.Download(page, out _), m =>
            {
                string text = m.Groups[2].Value.Trim();
                if (!m.Groups[2].Success || text.Length == 0)
                    return m.Value;
                texts.Add(text);
                string marked = MarkKeywords(m.Value);
                return seen != null && !seen.Contains(text) ? "<span style=\"background:" + CssColor(Setting.NewContentColor) + "\">" + marked + "</span>" : marked;
            });
            string head = "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><base href=\"" + WebUtility.HtmlEncode(page.Url) + "\">";
            Match match = HeadTag.Match(html);
            html = match.Success ? html.Insert(match.Index + match.Length, head) : head + html;
            if (newest)
                File.WriteAllLines(basePath + ".txt", texts);
            File.WriteAllText(basePath + ".htm", html, Encoding.UTF8);
            return basePath + ".htm";
        }

        private static string MarkKeywords(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (TrieMatch m in MainData.KeywordTrie.MatchAll(text))
            {
                string part = text.Substring(m.StartIndex, m.EndIndex - m.StartIndex + 1);
                if (m.MatchType == MatchType.Keyword)
                    sb.Append("<span style=\"color:").Append(CssColor(Setting.KeywordColor)).Append(";font-weight:bold\">").Append(part).Append("</span>");
                else
                    sb.Append(part);
            }
            return sb.ToString();
        }

        /// <summary>"#FFFF0000" (ARGB) as "#FF0000".</summary>
        private static string CssColor(string argb)
        {
            return argb != null && argb.Length == 9 ? "#" + argb.Substring(3) : argb;
        }

        #endregion

        #region groups

        public void HttpGroupAppendExecute(object sender, ExecutedRoutedEventArgs e)
        {
            new AddGroupWindow(MainDataClass.WindowMain).ShowDialog();
        }

        public void HttpGroupRenameExecute(XamDataGrid grid)
        {
            HttpGroup group = ActiveGroup(grid);
            if (IsUserGroup(group))
                new AddGroupWindow(group, MainDataClass.WindowMain).ShowDialog();
        }

        /// <summary>Deletes the selected user groups; their pages stay watched.</summary>
        public void HttpGroupDeleteExecute(XamDataGrid grid)
        {
            List<HttpGroup> groups = SelectedGroups(grid).Where(IsUserGroup).ToList();
            if (groups.Count == 0 || !Confirm("确定删除选中的分组?"))
                return;
            foreach (HttpGroup group in groups)
                MainData.AllGroups.Remove(group);
            if (groups.Contains(MainData.CurrentHttpGroup))
                MainData.CurrentHttpGroup = MainData.UserGroupHash.Values.FirstOrDefault();
        }

        /// <summary>Deletes every page of the selected groups.</summary>
        public void HttpGroupRemoveAll(XamDataGrid grid)
        {
            if (SelectedGroups(grid).Count != 0 && Confirm("确定删除分组中的所有网页?"))
                ForGroupPages(grid, MainData.RemovePage);
        }

        private static void ForGroupPages(XamDataGrid grid, Action<HttpPage> action)
        {
            foreach (HttpGroup group in SelectedGroups(grid))
                foreach (HttpPage page in group.Items.ToArray())
                    action(page);
        }

        public void HttpGroupToRead(XamDataGrid grid)
        {
            ForGroupPages(grid, p => p.ReadState = ReadState.Normal);
        }

        public void HttpGroupToUnRead(XamDataGrid grid)
        {
            ForGroupPages(grid, p => p.ReadState = ReadState.Unread);
        }

        public void HttpGroupToSleeping(XamDataGrid grid)
        {
            ForGroupPages(grid, p => p.WatchState = WatchState.Unwatch);
        }

        public void HttpGroupToWaiting(XamDataGrid grid)
        {
            ForGroupPages(grid, p => p.WatchState = WatchState.Watch);
        }

        public void HttpGroupUpdate(XamDataGrid grid)
        {
            List<HttpPage> pages = new List<HttpPage>();
            ForGroupPages(grid, pages.Add);
            Background(() => pages.ForEach(p => MainData.BackGroundTasksPool.CheckPage(p)));
        }

        #endregion
    }
}
