/*
 * Connects the shared data object to the WPF windows. The static constructor loads the data
 * through MFData.InitPathAndFile, creates the single instance, gives MFData its filter and apply
 * callbacks for background processing, and subscribes to data and settings events. InitAllWindows
 * must run after that to build the main, balloon and subtitle UI, and CloseAll saves state and
 * shuts the application down. Grid handlers change the current group when a record is activated,
 * pick a context menu by record type, and drag selected pages onto a group. The login methods
 * drive a browser login recorder and keep its result only after the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MoreFoundClass.Data;
using System.Windows.Input;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using System.Windows.Controls;
using GalvoLio.SubTitle;
using System.Windows.Media;
using pelvatia.sys;
using Infragistics.Windows.DataPresenter.Events;
using System.Diagnostics;
using MoreFound.Tool;
using System.Windows.Threading;
using System.Dynamic;
using Microsoft.Win32;
using System.Media;
using Window = System.Windows.Window;
using System.IO.Compression;

namespace GalvoLio
{
    public class MainDataClass
    {
        /// <summary>
        /// Upper bound for SimilarContent entries per page in MainDataRecieveInformation; the real
        /// count is also capped at the source list size minus one.
        /// </summary>
        public const int SimilarContentCount = 5;
        /// <summary>
        /// Loaded from the grid's resources in InitXamDataGrid and put on the grid's ContextMenu on
        /// right-click, depending on whether the clicked record holds an HttpGroup or an HttpPage.
        /// </summary>
        ContextMenu HttpPageMenu;
        ContextMenu HttpGroupMenu;

        #region Drag

        /// <summary>
        /// Drag state is static, so every grid wired through InitXamDataGrid shares it. The start
        /// point comes from GetPosition(null) and is compared in OnPreviewMouseMove against the
        /// system minimum drag distances.
        /// </summary>
        private static Point DragStartPoint;
        private static bool IsDragging;
        /// <summary>
        /// Holds the last drag-over seen while DoDragDrop is running; StartDrag reads it after the
        /// drag ends to find the drop target, and null means nothing was hovered.
        /// </summary>
        private static DragEventArgs LastDragEventArgs;
        /// <summary>
        /// True only when the left press landed on an HttpPage record; IsLeftButton is cleared on
        /// left release or right press, so a later move cannot start a drag.
        /// </summary>
        private static bool IsDragRecord;
        private static bool IsLeftButton;
        #endregion

        private static MFData _mainData;
        private static MainDataClass _instance;
        private static TSObservableCollection<HtmlNodeText> _keywordContentList
         = new TSObservableCollection<HtmlNodeText>();
        /// <summary>
        /// Filled in InitDefaultValue before the first ApplyTheme call; ApplyTheme falls back to
        /// its first entry, so it must not be empty.
        /// </summary>
        List<string> ThemeList;


        #region DataGrid operate

        /// <summary>
        /// 初始化datagrid相关事件
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="win"></param>
        public void InitXamDataGrid(XamDataGrid grid, Window win)
        {
            // Preview (tunnelling) events let these handlers see mouse input before the grid's own
            // record handling does.
            grid.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnPreviewMouseRightButtonDown);
            grid.PreviewDragOver += new DragEventHandler(OnPreviewDragOver);
            grid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
            grid.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
            grid.PreviewMouseMove += new MouseEventHandler(OnPreviewMouseMove);
            grid.RecordActivated += new EventHandler<RecordActivatedEventArgs>(OnRecordActivated);
            // If either resource is missing, the cast yields null and setting PlacementTarget
            // throws; the empty catch swallows this, and the command copying and DataContext steps
            // after it are skipped.
            try
            {
                HttpPageMenu = grid.FindResource("HttpPageMenu") as ContextMenu;
                HttpGroupMenu = grid.FindResource("HttpGroupMenu") as ContextMenu;
                HttpPageMenu.PlacementTarget = grid;
                HttpGroupMenu.PlacementTarget = grid;
                CommonCommands.Instance.CopyCommands(win, HttpPageMenu);
                CommonCommands.Instance.CopyCommands(win, HttpGroupMenu);
                HttpPageMenu.DataContext = MainData;
            }
            catch { }
        }



        /// <summary>
        /// 记录被选中事件
        /// 用于切换浏览的组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnRecordActivated(object sender, RecordActivatedEventArgs e)
        {
            // A page record is swapped for its parent record's item, so activating a page selects
            // the group that owns it; other item types leave CurrentHttpGroup unchanged.
            object tag = (e.Record as DataRecord).DataItem;
            if (tag is HttpPage)
                tag = e.Record.ParentDataRecord.DataItem;
            if (tag is HttpGroup)
                MainData.CurrentHttpGroup = tag as HttpGroup;
        }

        /// <summary>
        /// 弹出右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right press cancels any pending drag, because OnPreviewMouseMove requires
            // IsLeftButton.
            IsLeftButton = false;

            DependencyObject originalSource = e.OriginalSource as DependencyObject;
            if (originalSource == null)
            {
                return;
            }

            // Walks up from the clicked element to the row that contains it; a click outside any
            // row removes the menu, so no menu opens.
            DataRecordPresenter drp = Infragistics.Windows.Utilities.GetAncestorFromType(originalSource, typeof(DataRecordPresenter), true) as DataRecordPresenter;
            XamDataGrid grid = sender as XamDataGrid;
            if (drp == null || drp.Record == null)
            {
                grid.ContextMenu = null;
                return;
            }
            // Right-clicking an unselected row replaces the selection with that row alone, while
            // right-clicking inside the current selection keeps it, so menu commands act on all
            // selected records.
            if (!drp.Record.IsSelected)
            {
                grid.SelectedItems.Records.Clear();
            }
            //根据点击的类型，使用不同的menu
            if (drp.DataRecord.DataItem is HttpGroup)
            {
                // For an item that is neither a group nor a page, the grid keeps whatever
                // ContextMenu it already had.
                grid.ContextMenu = HttpGroupMenu;
            }
            else if (drp.DataRecord.DataItem is HttpPage)
            {
                grid.ContextMenu = HttpPageMenu;
            }
            drp.Record.IsActive = true;
            drp.Record.IsSelected = true;
        }

        /// <summary>
        /// 拖拽操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only when the left button is held, no drag is running, the press began
            // on a page record and the button has not been released. Moving past either system
            // threshold on either axis is enough.
            if (e.LeftButton == MouseButtonState.Pressed && !IsDragging && IsDragRecord && IsLeftButton)
            {
                Point position = e.GetPosition(null);
                if (Math.Abs(position.X - DragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(position.Y - DragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    StartDrag(sender, e);
                }
            }
        }

        void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsDragRecord = false;
            IsLeftButton = true;
            // Uses its own visual-tree walk; the cast yields null when the element is not inside a
            // data record row.
            DataRecordPresenter dataRecordPresenter = GetRecordPresenter(e.OriginalSource as DependencyObject) as DataRecordPresenter;
            if (dataRecordPresenter == null)
            {
                return;
            }
            // Only pages can be dragged; a press on a group leaves IsDragRecord false.
            if ((dataRecordPresenter.Record as DataRecord).DataItem is HttpPage)
            {
                IsDragRecord = true;
                DragStartPoint = e.GetPosition(null);
            }
        }

        void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsLeftButton = false;
        }

        /// <summary>
        /// DoDragDrop blocks until the drop or cancel, and meanwhile OnPreviewDragOver updates
        /// LastDragEventArgs. The drop itself does not read the payload; the move goes through
        /// CommonCommands, which works on the grid's current selection.
        /// </summary>
        private void StartDrag(object sender, MouseEventArgs e)
        {
            IsDragging = true;
            // Reset here so a target from an earlier drag is never reused.
            LastDragEventArgs = null;
            XamDataGrid grid = sender as XamDataGrid;
            DataObject dataObject = new DataObject(DataFormats.Text, grid.SelectedItems);
            DragDrop.DoDragDrop(grid, dataObject, DragDropEffects.Move);
            IsDragging = false;
            if (LastDragEventArgs != null)
            {
                DataRecordPresenter drp = GetRecordPresenter(LastDragEventArgs.OriginalSource as DependencyObject) as DataRecordPresenter;
                if (drp != null)
                {
                    DataRecord dr = drp.DataRecord;
                    if (dr.DataItem is HttpPage)
                    {
                        // A page target is replaced by the record two levels up; the move goes
                        // ahead only if that record's item is an HttpGroup.
                        dr = dr.ParentRecord.ParentRecord as DataRecord;
                    }
                    if (dr.DataItem is HttpGroup)
                    {
                        HttpGroup group = dr.DataItem as HttpGroup;
                        // The move runs only when the command's CanExecute check allows it for
                        // this grid.
                        if (CommonCommands.Instance.HttpMoveToCanExecute(grid))
                        {
                            CommonCommands.Instance.HttpMoveToExecute(grid, group);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 用于记录目标位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            // Overwritten on every drag-over, so the last position hovered before the drop decides
            // the target.
            LastDragEventArgs = e;
        }

        /// <summary>
        /// 获得记录呈现器
        /// 用于判断鼠标是否在记录上
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private DependencyObject GetRecordPresenter(DependencyObject obj)
        {
            // Climbs parent by parent and returns null when it reaches the root without finding a
            // RecordPresenter.
            if (obj == null || obj is RecordPresenter)
            {
                return obj;
            }
            return GetRecordPresenter(VisualTreeHelper.GetParent(obj));
        }
        #endregion

        #region initial

        private static void InitWindow(Window win)
        {
            // The window binds to the shared MFData. The Closing handler hides the window instead
            // of closing it until CloseState is set.
            win.DataContext = MainData;
            win.Closed += WindowClosed;
            win.Closing += WindowClosing;
            win.Loaded += WindowLoaded;
        }

        private static void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The background pool starts only after the main window has loaded, so callbacks that
            // dispatch onto WindowMain have a window to use.
            MainData.BackGroundTasksPool.Start();
        }

        private static void WindowClosed(object sender, EventArgs e)
        {
            WindowMain = null;
        }


        private static void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Until CloseAll sets CloseState, closing only hides the window and the application
            // keeps running; CloseAll sets the flag before calling WindowMain.Close so that close
            // goes through.
            if (!CloseState)
            {
                e.Cancel = true;
                Window win = sender as Window;
                if (win.IsVisible)
                    win.Hide();
            }
        }

        public static MFData MainData
        {
            get { return _mainData; }
        }

        public static MainDataClass Instance { get { return _instance; } }
        public static MainWindow WindowMain { get; set; }
        public static BalloonTip WindowBalloon { get; set; }
        static bool CloseState { get; set; }
        #endregion

        public static TSObservableCollection<HtmlNodeText> KeywordContentList
        {
            get { return _keywordContentList; }
        }

        /// <summary>
        /// Runs on first use of any static member. If InitPathAndFile fails, it returns early with
        /// _instance null, and InitAllWindows checks for that and returns false. Callbacks and
        /// defaults, including the theme, are set before the event subscriptions.
        /// </summary>
        static MainDataClass()
        {
            if (!MFData.InitPathAndFile(ref _mainData))//初始化本地文件路径和提取本地文件
                return;
            if (_instance == null)
            {
                _instance = new MainDataClass();
                _instance.InitBackGroundProceed();
                _instance.InitDefaultValue();
            }
            MainData.SettingConfig.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_instance.SettingConfigPropertyChanged);
            MainData.HttpPagePropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_instance.HttpPagePropertyChanged);
            MainData.HttpPages.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_instance.HttpPagesCollectionChanged);
            MainData.BalloonTips.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_instance.BalloonTipsCollectionChanged);
            MainData.RecieveSystemMessage += new EventHandler(_instance.MainDataRecieveMessage);
            MainData.RecieveInformation += new EventHandler(_instance.MainDataRecieveInformation);
        }

        void BalloonTipsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        void HttpPagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Subtitle entries are keyed by page.GetHashCode().ToString(), the same key
        /// MessageApplyNodes uses. AddToSubTitle shows or hides the entry, and PriorityLevel
        /// updates its priority.
        /// </summary>
        void HttpPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HttpPage page = sender as HttpPage;
            if (e.PropertyName == "AddToSubTitle")//副title
            {
                if (page.AddToSubTitle)
                    UIControler.Instance.ShowTitle(page.GetHashCode().ToString());
                else
                    UIControler.Instance.HideTitle(page.GetHashCode().ToString());
            }
            else if (e.PropertyName == "PriorityLevel")
                UIControler.Instance.SetTitlePriority(page.GetHashCode().ToString(), page.PriorityLevel);
        }

        void SettingConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShowSubTitle":
                    // Sent to the dispatcher because settings can change off the UI thread; the
                    // current ShowSubTitle value is passed in as the delegate's argument.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (FuncBool)((v) => { UIControler.Instance.Show(v); }), MainData.SettingConfig.ShowSubTitle);
                    break;
                case "ShowAlert":
                    // Turning alerts off also throws away the pending balloon tips.
                    if (!MainData.SettingConfig.ShowAlert)
                        MainData.BalloonTips.Clear();
                    break;
            }
        }

        /// <summary>
        /// A name not in ThemeList, null included, falls back to the first entry, and the setting
        /// stores the resolved name. The loaded dictionary replaces index 2 of the application's
        /// merged dictionaries, so at least three must already exist or the assignment throws.
        /// </summary>
        public void ApplyTheme(string theme)
        {
            string currTheme = ThemeList.Contains(theme) ? theme : ThemeList[0];
            MainData.SettingConfig.Theme = currTheme;
            var themeUri = new Uri("/MoreFound;component/Themes/" + currTheme + ".xaml", UriKind.Relative);
            ResourceDictionary dict = Application.LoadComponent(themeUri) as ResourceDictionary;
            if (dict != null)
            {
                Application.Current.Resources.MergedDictionaries[2] = dict;
            }
        }

        /// <summary>
        /// 初始化一些值
        /// </summary>
        private void InitDefaultValue()
        {
            foreach (HttpGroup item in MainData.AllGroups)
            {
                // Groups with no Tag get false as their starting value.
                if (item.Tag == null)
                    item.Tag = false;
            }
            MainData.SettingConfig.AdvertisementBanner.Image = "/MoreFound;component/Images/广告.png";

            ThemeList = new List<string>(new string[] { "蓝色", "橙色", "粉色", "绿色", "紫色" });
            ApplyTheme(MainData.SettingConfig.Theme);

        }

        public void ExecuteUri(string uri)
        {
            try
            {
                // Any exception from starting the process is shown in a dialog owned by the main
                // window instead of being passed on.
                Process.Start(uri);
            }
            catch (Exception ex)
            {
                new CustomMessageBoxSure(ex.Message, WindowMain).ShowDialog();
            }
        }

        /// <summary>
        /// 初始化界面窗口
        /// </summary>
        /// <returns></returns>
        public static bool InitAllWindows()
        {
            // Returns false when the static constructor could not load data. UIControler starts
            // before the main window, and InitWindow runs before Show so the DataContext and close
            // handlers are in place. Any exception is logged and turned into false.
            try
            {
                if (Instance == null)
                    return false;
                UIControler.Instance.Start();
                WindowMain = new MainWindow();
                InitWindow(WindowMain);
                CommonCommands.Instance.AppLoadLocationExecute(null, null);
                WindowBalloon = new BalloonTip();
                WindowMain.Show();
                UIControler.Instance.Show(MainData.SettingConfig.ShowSubTitle);
                WebBrowserLoginSimulate.create();
                return true;
            }
            catch (Exception e)
            {
                MFLogWriter.Instance.WriteLog("InitAllWindows " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 关闭所有窗口
        /// </summary>
        public static void CloseAll()
        {
            // CloseState is set first so WindowClosing lets the close go through. Locations are
            // saved before the subtitle UI shuts down, and data is written to XML after the main
            // window closes.
            CloseState = true;
            CommonCommands.Instance.AppSaveLocationExecute(null, null);
            UIControler.Instance.ShutDown();
            SubTitleConfig.Instance.Save();
            WindowMain.Close();
            CommonCommands.Instance.SaveToXml();
            Application.Current.Shutdown();
        }



        #region 后台任务池
        /// <summary>
        /// Background callback registered in InitBackGroundProceed; the page's comparer marks the
        /// nodes using the shared keyword trie and settings.
        /// </summary>
        private void MarkApplyNodes(object[] htmlNodes, HttpPage httpPage)
        {
            httpPage.AnalystComparer.MarkNodes(htmlNodes, MainData.KeywordTrie, MainData.SettingConfig);
        }

        private void DiffFilterNodes(ref HtmlNodeText[] nodeList, HttpPage httpPage)
        {
            // Nodes with a keyword are kept whatever their text. Other nodes must pass TextReg,
            // and then linked text needs more than 2 characters and plain text more than 10.
            // Example: linked "abc" (3) is kept, plain "hello" (5) is dropped. The ref replaces
            // the caller's array with the filtered copy.
            nodeList = Array.FindAll(nodeList, (node) =>
            {
                if (node.HasKeyword)
                    return true;
                if (RegularExps.TextReg(node.Text))
                {
                    if (!string.IsNullOrEmpty(node.Href))
                        return node.Text.Length > 2;
                    else
                        return node.Text.Length > 10;
                }
                return false;
            });
        }

        private void MessageFilterNodes(ref HtmlNodeText[] nodeList, HttpPage httpPage)
        {
            nodeList = Array.FindAll(nodeList, (node) =>
            {
                // Keeps only nodes whose CommonMethod.GetTextLength is over 20; that measure is
                // CommonMethod's own, not string.Length.
                int length = CommonMethod.GetTextLength(node.Text);
                return length > 20;
            });
        }

        /// <summary>
        /// 将有更新的数据显示到界面上
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="page"></param>
        private void MessageApplyNodes(HtmlNodeText[] nodes, HttpPage page)
        {
            // Nothing happens for an empty batch or for a page whose Url is in neither the
            // SystemAll nor the SystemKeyword item hash.
            if (nodes == null || nodes.Length == 0)
                return;
            if (!MainData.SystemAll.ItemsHash.ContainsKey(page.Url) &&
                !MainData.SystemKeyword.ItemsHash.ContainsKey(page.Url))
                return;
            // Invoke is synchronous, so the calling thread waits for these UI updates before the
            // balloon tip is added. AddTitle runs first so the keyed entry exists before it is
            // shown or given a priority.
            WindowMain.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                UIControler.Instance.AddTitle(page.GetHashCode().ToString(), page.PriorityLevel);
                if (page.AddToSubTitle)
                    UIControler.Instance.ShowTitle(page.GetHashCode().ToString());
                UIControler.Instance.SetTitlePriority(page.GetHashCode().ToString(), page.PriorityLevel);//设置数据相关级别
                foreach (HtmlNodeText node in nodes)
                {
                    node.Tag = page;
                    // Only keyword nodes go into the flow document, but every node is added to the
                    // subtitle update data.
                    if (node.HasKeyword)
                        WindowMain.FlowDocument.AppendContent(node);
                    UIControler.Instance.AddUpdateData(page.GetHashCode().ToString(), node, node.Text, DateTime.Now, node.Href);
                }
                // The page's Tag ends up holding the number of nodes in this batch.
                page.Tag = nodes.Length;
            }));
            if (MainData.SettingConfig.ShowAlert)
                AppendToBalloonTips(page);
        }
        /// <summary>
        /// 添加至气泡提示
        /// </summary>
        /// <param name="page"></param>
        private void AppendToBalloonTips(HttpPage page)
        {
            // An existing tip for the page is refreshed in place by copying the new tip's
            // properties onto it. Only a new tip subscribes to the page's delete and read-state
            // events, so each page subscribes once while its tip exists.
            HtmlTipNode old = MainData.FindBalloonTip(page);
            HtmlTipNode newTip = MainData.CreateTipNode(page);
            if (old == null)
            {
                if (page.IsKeyword)
                    newTip.Image = "pack://application:,,,/MoreFound;component/Images/16x16/关键词默认.png";

                MainData.BalloonTips.Add(newTip);
                page.OnDelete += HttpPageOnDelete;
                page.OnReadStateChange += HttpPageOnReadStateChange;
            }
            else
                CommonMethod.ClonePropertiesTo(newTip, old);
        }

        void HttpPageOnReadStateChange(object sender, MoreFoundClass.Data.ValueChangedEventArgs e)
        {
            HttpPage page = sender as HttpPage;
            // Only the change to Read unsubscribes and removes the tip. The delete subscription
            // stays, and a later delete then finds no tip and does nothing.
            if ((ReadState)e.NewValue == ReadState.Read)
            {
                page.OnReadStateChange -= HttpPageOnReadStateChange;
                BalloonTipsRemove(page);
            }
        }

        void HttpPageOnDelete(object sender, EventArgs e)
        {
            HttpPage page = sender as HttpPage;
            page.OnDelete -= HttpPageOnDelete;
            BalloonTipsRemove(page);
        }
        /// <summary>
        /// 从气泡提示列表中移除
        /// </summary>
        /// <param name="page"></param>
        private void BalloonTipsRemove(HttpPage page)
        {
            // Does nothing when the page has no tip.
            HtmlTipNode node = MainData.FindBalloonTip(page);
            if (node != null)
                MainData.BalloonTips.Remove(node);
        }

        #endregion

        #region 初始后台任务工具
        private void InitBackGroundProceed()
        {
            // These delegates must be set before the background pool starts in WindowLoaded,
            // because MFData calls them during processing.
            MainData.SaveMethod = CommonCommands.Instance.SaveToXml;
            MainData.MarkApplyMethod = MarkApplyNodes;
            MainData.DiffFilterMethod = DiffFilterNodes;
            MainData.MessageFilterMethod = MessageFilterNodes;
            MainData.MessageApplyMethod = MessageApplyNodes;
        }
        #endregion

        /// <summary>
        /// 当收到系统消息时执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainDataRecieveMessage(object sender, EventArgs e)
        {
            // The sender is the SystemMessage array itself, not the object that raised the event.
            SystemMessage[] messages = sender as SystemMessage[];

            // The messages go into the subtitle system data on the UI thread. The tray icon starts
            // flashing in a second synchronous call, after the balloon tips below have been added
            // from the calling thread.
            WindowMain.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                foreach (SystemMessage msg in messages)
                    UIControler.Instance.AddSystemData(msg, DateTime.Now);
            }));

            if (MainData.SettingConfig.ShowAlert)
            {
                HtmlTipNode tip;
                // One tip per message, all with the same icon; unlike page tips, these are not
                // matched against existing ones.
                foreach (SystemMessage msg in messages)
                {
                    tip = MainData.CreateTipNode(msg);
                    tip.Image = "pack://application:,,,/MoreFound;component/Images/Flash.ico";
                    MainData.BalloonTips.Add(tip);
                }
            }
            WindowMain.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                WindowMain.StartFlashTrayIcon();
            }));
        }

        private void MainDataRecieveInformation(object sender, EventArgs e)
        {
            Random random = new Random();
            // Count is capped at the list size minus one. With 3 recommended pages, count = min(5,
            // 2) = 2; with 10, it is 5. An empty list gives -1, so the loop is skipped.
            int count = Math.Min(SimilarContentCount, MainData.DataExtention.RecommendWebPage.Count - 1);
            int index;
            foreach (HttpPage page in MainData.SystemAll.Items)
            {
                page.SimilarContent.Clear();
                // Draws random indexes and skips duplicates and candidates whose Href matches the
                // page URL. If exactly one candidate matches, Count - 1 distinct others are left,
                // so the cap can still be reached.
                while (page.SimilarContent.Count < count)
                {
                    index = random.Next(MainData.DataExtention.RecommendWebPage.Count);
                    if (!page.SimilarContent.Contains(MainData.DataExtention.RecommendWebPage[index]))
                    {
                        if (CommonMethod.UrlCompare(page.Url, MainData.DataExtention.RecommendWebPage[index].Href))
                            continue;
                        page.SimilarContent.Add(MainData.DataExtention.RecommendWebPage[index]);
                    }
                }
            }
            count = Math.Min(SimilarContentCount, MainData.DataExtention.RecommendKeyword.Count - 1);
            foreach (HttpPage page in MainData.SystemKeyword.Items)
            {
                page.SimilarContent.Clear();
                while (page.SimilarContent.Count < count)
                {
                    index = random.Next(MainData.DataExtention.RecommendKeyword.Count);
                    if (!page.SimilarContent.Contains(MainData.DataExtention.RecommendKeyword[index]))
                    {
                        // Keyword pages skip any recommendation whose Text equals the page Title,
                        // then draw again.
                        if (page.Title.Equals(MainData.DataExtention.RecommendKeyword[index].Text))
                            continue;
                        page.SimilarContent.Add(MainData.DataExtention.RecommendKeyword[index]);
                    }
                }
            }

        }

        #region 模拟登录
        public void CkeckHttpLogin(string url, Window owner, HttpPage page)
        {
            // The optional tip dialog is modal and finishes before the login window is built.
            if (MainData.SettingConfig.ShowSimulateAlert)
                new HttpLoginTip() { Owner = owner }.ShowDialog();

            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                url = "http://" + url;
            HttpLogin httplogin = new HttpLogin();
            httplogin.RegisterUrl = url;
            LoginWindow win = new LoginWindow(owner);
            // Carries the window and the page as an object array, which LoginDelegate unpacks by
            // index 0 and 1.
            httplogin.Tag = new object[] { win, page };

            WebBrowserLoginTranscribe join = new WebBrowserLoginTranscribe(win.WebBrowser, LoginConfirm, httplogin);

            // An address that Uri or ready rejects is reported and logged, and the method returns
            // without showing the login window.
            try
            {
                join.ready(new Uri(url));
            }
            catch (Exception e)
            {
                new CustomMessageBoxSure("地址错误或为空!", owner).ShowDialog();
                MFLogWriter.Instance.WriteLog("地址错误或为空! " + e.Message);
                return;
            }
            // Blocks until LoginDelegate closes the window or the user closes it.
            win.ShowDialog();
        }



        void LoginConfirm(WebBrowserLoginData.LoginData o)
        {
            // The recorder's callback is sent to the UI dispatcher before any dialog is shown.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (ObjectFunc)LoginDelegate, o);
        }

        void LoginDelegate(object o)
        {
            WebBrowserLoginData.LoginData logindata = o as WebBrowserLoginData.LoginData;
            HttpLogin httplogin = logindata.clientParameter as HttpLogin;
            LoginWindow win = (httplogin.Tag as object[])[0] as LoginWindow;
            HttpPage page = (httplogin.Tag as object[])[1] as HttpPage;
            CustomMessageBoxYesNo wait = new CustomMessageBoxYesNo("您是否已经登录成功?", win);
            // Reads .Value directly. The login window is closed either way, and only a yes stores
            // the login on the page and adds it to AllLogin.
            bool resault = wait.ShowDialog().Value;
            win.Close();
            if (resault)
            {
                httplogin.LoginCollection = logindata;
                page.HttpLogin = httplogin;
                MainData.AllLogin.Add(httplogin);
            }
        }

        /// <summary>
        /// 重新登录
        /// </summary>
        /// <param name="login"></param>

        public void ReLogin(HttpLogin login)
        {
            // The Tag holds only the window, so RecheckDelegate reads index 0 alone. The stored
            // login.Url is used unchanged.
            LoginWindow win = new LoginWindow(WindowMain);
            login.Tag = new object[] { win };
            WebBrowserLoginTranscribe join = new WebBrowserLoginTranscribe(win.WebBrowser, RecheckConfirm, login);
            try
            {
                join.ready(new Uri(login.Url));
            }
            catch (Exception ex)
            {
                new CustomMessageBoxSure("地址错误或为空!请删除该项", WindowMain).ShowDialog();
                MFLogWriter.Instance.WriteLog("CommonCommands HttpReLoginExecute " + ex.Message);
                return;
            }
            win.ShowDialog();
        }

        void RecheckConfirm(WebBrowserLoginData.LoginData o)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (ObjectFunc)RecheckDelegate, o);
        }

        void RecheckDelegate(object o)
        {
            WebBrowserLoginData.LoginData logindata = o as WebBrowserLoginData.LoginData;
            HttpLogin httplogin = logindata.clientParameter as HttpLogin;
            LoginWindow win = (httplogin.Tag as object[])[0] as LoginWindow;
            CustomMessageBoxYesNo wait = new CustomMessageBoxYesNo("您是否已经登录成功?", WindowMain);
            bool resault = wait.ShowDialog().Value;
            win.Close();
            // On success only LoginCollection is refreshed; the login is not added to AllLogin
            // again.
            if (resault)
                httplogin.LoginCollection = logindata;
        }
        #endregion
    }
}
