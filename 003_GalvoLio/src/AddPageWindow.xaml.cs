/*
 * Runs a dialog with three tabs: add one web page, import pages from a browser's favourites, or
 * add a keyword, all written into the shared MainDataClass.MainData store. Construction loads
 * filtered browser history, detects browsers, creates two default HttpPage objects, builds the
 * XAML tree and then fills the favourites list for the chosen browser. The Yes command goes to
 * HttpAppend, ImportHttp or KeywordAppend depending on the selected tab. Each one checks its input
 * against existing data, writes to MainData and shows AddPageSuccess, whose answer either resets
 * the tab for another entry or closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MoreFoundClass.Communication;
using MoreFoundClass.Data;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace GalvoLio
{
    /// <summary>
    /// AddPageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddPageWindow : Window
    {

        #region 依赖属性

        /// <summary>
        /// 使用哪个浏览器的历史记录或者收藏夹
        /// </summary>
        static readonly DependencyProperty DefaultBrowserProperty =
            DependencyProperty.Register("DefaultBrowser", typeof(BrowserType), typeof(AddPageWindow));

        /// <summary>
        /// 错误的消息
        /// </summary>
        static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(AddPageWindow));


        #endregion
        #region 属性

        /// <summary>
        /// 当前选中的页面索引
        /// </summary>
        public int SelectPageIndex
        {
            get
            {
                return MainTab.SelectedIndex;
            }
            set
            {
                // Values outside the accepted range are ignored rather than rejected with an
                // error, so the selected tab stays as it was.
                if (value > 0 && value < MainTab.Items.Count)
                {
                    MainTab.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// 批量导入时，选择的浏览器收藏夹或者历史记录
        /// </summary>
        public BrowserType DefaultBrowser
        {
            get
            {
                return (BrowserType)GetValue(DefaultBrowserProperty);
            }
            set
            {
                SetValue(DefaultBrowserProperty, value);
            }
        }

        /// <summary>
        /// 验证错误的消息
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return (string)GetValue(ErrorMessageProperty);
            }
            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }

        /// <summary>
        /// 用户访问的所有网站数据
        /// </summary>
        public UrlRecord[] HistoryRecords
        {
            // Filled once in InitializeAll with the history records whose AbsoluteUri passes
            // RegularExps.UrlReg.
            get;
            set;
        }

        /// <summary>
        /// 当前网站的数据
        /// </summary>
        private HttpPage CurrentHttpPage
        {
            // This is the page being edited on the single-page tab. AddPageWindowLoaded binds
            // SingleTab to it, and HttpAppend swaps in a fresh default page after each successful
            // add.
            get;
            set;
        }

        /// <summary>
        /// 批量导入时，使用的HttpPage
        /// </summary>
        private HttpPage ImportHttpPage
        {
            // It is never stored itself. ImportHttp copies its properties onto each imported page
            // through ClonePropertiesTo, so it serves as the settings template for imports.
            get;
            set;
        }

        /// <summary>
        /// 当前系统有的浏览器记录或者收藏夹名字
        /// </summary>
        public KeyValuePair<BrowserType, string>[] Browsers
        {
            // Holds one entry per type returned by GetAllBrowerType, in the same order, labelled
            // by InitializeBrowsers.
            get;
            set;
        }

        /// <summary>
        /// 默认浏览器的收藏夹
        /// </summary>
        public ObservableCollection<UrlRecord> FavoritesRecords
        {
            // Holds the candidates shown on the import tab; UrlRecord.Flag marks the ones
            // ImportHttp will add.
            get;
            set;
        }
        #endregion
        #region 方法


        /// <summary>
        /// 初始化默认浏览器的收藏夹
        /// </summary>
        /// <param name="browserType">浏览器类型</param>
        private void InitializeFavoritesRecords(BrowserType browserType)
        {
            // Rebuilds the import list for one browser. Favourites whose AbsoluteUri is already a
            // key in SystemAll.ItemsHash are dropped, and the rest are added unselected. The
            // collection is cleared and refilled in place, so the instance created in
            // InitializeAll stays the one in use.
            UrlRecord[] records = HistoryCollection.GetFavoritesRecord(browserType);//获取浏览器收藏夹
            records = Array.FindAll(records, (UrlRecord record) =>
            {
                return !MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(record.Url.AbsoluteUri);
            });//排除已经存在的网址
            FavoritesRecords.Clear();
            foreach (UrlRecord record in records)
            {
                record.Flag = false;//初始化要选中标志
                FavoritesRecords.Add(record);
            }
            // A type with any bit of 0xf0 set that yields no records gets an error message instead
            // of an empty list. For example, a type value of 0x20 gives 0x20 & 0xf0 = 0x20, which
            // is non-zero, so an empty result sets the message. Every other case clears it.
            if (((int)browserType & 0xf0) != 0 && FavoritesRecords.Count == 0)
            {
                ErrorMessage = "请关闭火狐浏览器";
            }
            else
            {
                ErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// 初始化浏览器列表
        /// </summary>
        private void InitializeBrowsers()
        {
            // Labels are picked by bit mask in a fixed order: 0x0f first, then 0x3fff00, then
            // 0xf0. A value with bits in several masks takes the first matching label.
            BrowserType[] types = BrowserClass.GetAllBrowerType();
            Browsers = new KeyValuePair<BrowserType, string>[types.Length];

            for (int i = 0; i < types.Length; i++)
            {
                if (((int)types[i] & 0x0f) != 0)
                {
                    Browsers[i] = new KeyValuePair<BrowserType, string>(types[i], "IE浏览器");
                    // DefaultBrowser ends up as the last type matching 0x0f, unless the check
                    // after the loop replaces it.
                    DefaultBrowser = types[i];
                }
                else if (((int)types[i] & 0x3fff00) != 0)
                {
                    Browsers[i] = new KeyValuePair<BrowserType, string>(types[i], "Google浏览器Chrome");
                }
                else if (((int)types[i] & 0xf0) != 0)
                {
                    Browsers[i] = new KeyValuePair<BrowserType, string>(types[i], "火狐浏览器");
                }

            }
            // A non-None system default from BrowserClass overrides whatever the loop chose.
            if (BrowserClass.DefaultBrowser != BrowserType.None)
            {
                DefaultBrowser = BrowserClass.DefaultBrowser;
            }

        }

        /// <summary>
        /// 初始化绑定命令
        /// </summary>
        private void InitializeCommandBindings()
        {
            // Maps the shared DialogCommands onto this window's handlers. Apply carries the
            // numeric parameter that CheckAllExecute parses.
            this.CommandBindings.Add(new CommandBinding(
               DialogCommands.Yes, SureExecute));
            this.CommandBindings.Add(new CommandBinding(
                DialogCommands.No, CancelExecute));
            this.CommandBindings.Add(new CommandBinding(
                 DialogCommands.Apply, CheckAllExecute));
            this.CommandBindings.Add(new CommandBinding(
               DialogCommands.Append, HttpGroupAppendExecute));
            this.CommandBindings.Add(new CommandBinding(
                DialogCommands.MoveNext, MoveNextExecute));
            this.CommandBindings.Add(new CommandBinding(
               DialogCommands.Detail, CheckPageExecute));
        }

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        private void InitializeAll()
        {
            //初始化用户访问过的所有网站历史记录
            HistoryRecords = HistoryCollection.GetAllRecord();
            // Removes records whose AbsoluteUri fails RegularExps.UrlReg.
            HistoryRecords = Array.FindAll(HistoryRecords,
                (UrlRecord record) =>
            {
                return RegularExps.UrlReg(record.Url.AbsoluteUri);
            });//筛选出URL地址

            //初始化浏览器的收藏夹
            FavoritesRecords = new ObservableCollection<UrlRecord>();

            //初始化HttpPageGroup的临时变量
            CurrentHttpPage = MainDataClass.MainData.CreateDefaultHttpPage();
            ImportHttpPage = MainDataClass.MainData.CreateDefaultHttpPage();
            //初始化界面呢
            InitializeBrowsers();
            InitializeCommandBindings();
            // FavoritesRecords, both HttpPage objects, Browsers, DefaultBrowser and the command
            // bindings all exist before InitializeComponent builds the UI.
            // InitializeFavoritesRecords runs afterwards because it needs both FavoritesRecords
            // and DefaultBrowser already set.
            InitializeComponent();
            InitializeFavoritesRecords(DefaultBrowser);
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 初始化
        /// </summary>
        public AddPageWindow()
        {
            // Clipboard text that passes RegularExps.UrlReg becomes the initial URL of the
            // single-page tab; any other content leaves the default URL untouched.
            InitializeAll();
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(DataFormats.Text))
            {
                string text = (string)data.GetData(DataFormats.Text);
                if (RegularExps.UrlReg(text))
                {
                    CurrentHttpPage.Url = text;
                }
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the clipboard check runs before Owner is
        /// set.
        /// </summary>
        public AddPageWindow(Window owner)
            : this()
        {
            this.Owner = owner;
        }
        /// <summary>
        /// 打开时，传入网址（粘贴板事件）
        /// </summary>
        /// <param name="url">网址</param>
        public AddPageWindow(string url)
        {
            // Does not chain to the parameterless constructor, so the clipboard is not read. The
            // given url is checked with UrlReg2 instead of UrlReg.
            InitializeAll();
            if (RegularExps.UrlReg2(url))
            {
                CurrentHttpPage.Url = url;
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddPageWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Selects the first group when nothing is selected. Binding SingleTab here picks up
            // any URL the constructors set on CurrentHttpPage.
            if (AppendToGroup.SelectedIndex == -1)
            {
                AppendToGroup.SelectedIndex = 0;
            }
            //绑定数据
            SingleTab.DataContext = CurrentHttpPage;
        }

        /// <summary>
        /// 分组增加命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HttpGroupAppendExecute(object sender, ExecutedRoutedEventArgs e)
        {
            AddGroupWindow g = new AddGroupWindow();
            g.Owner = this;
            bool? result = g.ShowDialog();
            // When the group dialog returns true, the picker moves to its last entry, which is
            // where the newly added group is looked for.
            if (result.Value)
            {
                this.AppendToGroup.SelectedIndex = this.AppendToGroup.Items.Count - 1;
            }
        }

        /// <summary>
        /// 移动到下一个输入框
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void MoveNextExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Moves keyboard focus to the next element in tab order; nothing happens when no
            // element in this window has focus.
            UIElement currentElement = FocusManager.GetFocusedElement(this) as UIElement;
            if (currentElement != null)
            {
                currentElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// 选择页面命令
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">事件参数</param>
        private void CheckPageExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes the raw text of txtUrl together with CurrentHttpPage. HttpAppend later
            // refuses to add the page if NeedLogin is checked and HttpLogin is still null.
            MainDataClass.Instance.CkeckHttpLogin(this.txtUrl.Text, this, CurrentHttpPage);
        }

        /// <summary>
        /// 拖动整个窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragAndMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start DragMove, so a double-click on the drag area does nothing
            // here.
            if (e.ClickCount == 1)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 确定按钮事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SureExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Dispatches on the selected tab; if none of the three tabs matches, the command does
            // nothing.
            if (this.MainTab.SelectedItem.Equals(this.SingleTab))
            {
                HttpAppend();
                return;
            }
            if (this.MainTab.SelectedItem.Equals(this.ImportTab))
            {
                ImportHttp();
                return;
            }
            if (this.MainTab.SelectedItem.Equals(this.KeywordTab))
            {
                KeywordAppend();
            }
        }

        /// <summary>
        /// 取消按钮事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 增加网页
        /// </summary>
        private void HttpAppend()
        {
            // Three checks run in order: an empty URL, a URL already keyed in ItemsHash, and a
            // required but missing simulated login. Each shows a message and returns with
            // CurrentHttpPage unchanged, so the user can correct it.
            if (string.IsNullOrEmpty(CurrentHttpPage.Url))
            {
                new CustomMessageBoxSure("请输入网址!", this).ShowDialog();
                return;
            }
            if (MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(CurrentHttpPage.Url))
            {
                new CustomMessageBoxSure("添加失败,网址已经存在!", this).ShowDialog();
                return;
            }
            if (NeedLogin.IsChecked.Value)
            {
                if (CurrentHttpPage.HttpLogin == null)
                {
                    new CustomMessageBoxSure("添加失败,请先进行模拟登录!", this).ShowDialog();
                    return;
                }
            }
            else
            {
                // When no login is required, any HttpLogin left from an earlier check is dropped
                // so it is not stored with the page.
                CurrentHttpPage.HttpLogin = null;
            }

            MainDataClass.MainData.AddToCurrentGroup(CurrentHttpPage);
            AddPageSuccess msg = new AddPageSuccess(this);
            // A fresh default page replaces the stored one before the dialog, so later edits on
            // the tab never reach the page just added. If the user continues, the favourites list
            // reloads and SingleTab rebinds to the new page; otherwise the window closes.
            CurrentHttpPage = MainDataClass.MainData.CreateDefaultHttpPage();
            if (msg.ShowDialog().Value)
            {
                InitializeFavoritesRecords(DefaultBrowser);
                SingleTab.DataContext = CurrentHttpPage;
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// 导入网址
        /// </summary>
        private void ImportHttp()
        {

            // Imports always go to the fixed favourites group. It is created as a Multi group on
            // first use and then made MainData's CurrentHttpGroup; that group is not switched back
            // when this method ends.
            if (!MainDataClass.MainData.UserGroupHash.ContainsKey("我的收藏夹"))
            {
                HttpGroup newgroup = new HttpGroup("我的收藏夹", GroupType.Multi);
                MainDataClass.MainData.AddGroup(newgroup);
            }
            MainDataClass.MainData.CurrentHttpGroup = MainDataClass.MainData.UserGroupHash["我的收藏夹"];
            foreach (UrlRecord record in FavoritesRecords)
            {
                if (record.Flag)
                {
                    record.Tag = false;
                    // ItemsHash is checked again for each record, because pages may have been
                    // added since InitializeFavoritesRecords filtered the list.
                    if (!MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(record.Url.AbsoluteUri))
                    {
                        HttpPage page = new HttpPage(record.Url);
                        // Each page starts from ImportHttpPage's settings, then takes the record's
                        // URL and title.
                        this.ImportHttpPage.ClonePropertiesTo(page);
                        page.Title = record.Title;
                        MainDataClass.MainData.AddToCurrentGroup(page);
                    }                    
                }
            }
            AddPageSuccess msg = new AddPageSuccess(this);
            if (!msg.ShowDialog().Value)
            {
                Close();
            }
            else
            {
                // Reloading filters the list against ItemsHash again and leaves every Flag false.
                InitializeFavoritesRecords(DefaultBrowser);
            }
        }
        private void KeywordAppend()
        {
            // The keyword is trimmed before both the empty check and the duplicate check, so " abc
            // " and "abc" count as the same keyword. The text box is cleared before the success
            // dialog, whether the user continues or closes.
            string keyword = KeywordTextBox.Text.Trim();
            if (string.IsNullOrEmpty(keyword))
            {
                new CustomMessageBoxSure("请输入关键词!", this).ShowDialog();
                return;
            }
            if (MainDataClass.MainData.SettingConfig.Keywords.Contains(keyword))
            {
                new CustomMessageBoxSure("添加失败,关键词已经存在!", this).ShowDialog();
                return;
            }
            MainDataClass.MainData.SettingConfig.Keywords.Add(keyword);
            AddPageSuccess msg = new AddPageSuccess(this);
            KeywordTextBox.Text = "";
            if (!msg.ShowDialog().Value)
            {
                Close();
            }
        }
        /// <summary>
        /// 全选、反选或全部取消选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // e.Parameter must be numeric: -1 selects every record, 0 inverts each Flag and 1
            // clears them all; other numbers do nothing. For example, Flags true,false become
            // false,true with 0. A non-numeric parameter makes int.Parse throw.
            int id = int.Parse(e.Parameter.ToString());
            switch (id)
            {
                case -1:
                    foreach (UrlRecord record in FavoritesRecords)
                    {
                        record.Flag = true;
                    }
                    break;
                case 0:
                    foreach (UrlRecord record in FavoritesRecords)
                    {
                        record.Flag = (!record.Flag);
                    }
                    break;
                case 1:
                    foreach (UrlRecord record in FavoritesRecords)
                    {
                        record.Flag = false;
                    }
                    break;
                default:
                    break;
            }

        }

				/// <summary> 
				/// TextBox获得焦点
				/// </summary> 
				private void TextBox_GotFocus(object sender, RoutedEventArgs e)
				{
				    // TitleTip acts as a placeholder: it is hidden on focus and shown again on
				    // losing focus only when the box is empty.
				    this.TitleTip.Visibility = Visibility.Hidden;
				}
				
				/// <summary> 
				/// TextBox失去焦点
				/// </summary> 
				private void TextBox_LostFocus(object sender, RoutedEventArgs e) 
				{
				    if (string.IsNullOrEmpty((sender as TextBox).Text)) 
				    {
				        this.TitleTip.Visibility = Visibility.Visible;
				    }
				}
				
				/// <summary> 
				/// 浏览器选择
				/// </summary>
				private void BrowserSelectionChanged(object sender, SelectionChangedEventArgs e)
				{
				     // Reloads the import list for the newly chosen browser, which also clears all
				     // selections and recomputes ErrorMessage.
				     InitializeFavoritesRecords(this.DefaultBrowser);
				}
				
#endregion
    }
}
