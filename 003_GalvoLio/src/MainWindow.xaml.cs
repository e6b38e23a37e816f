/*
 * Code-behind for the application's main window. It binds every command, tracks which group rows
 * of HttpGrid are expanded, and flashes the tray icon with a timer that alternates between a copy
 * of CurrentIcon and no icon. It also docks the window to a screen edge and slides it in and out,
 * shows hover popups for grid rows, and resizes the window from grip elements. Drag-end, mouse
 * enter/leave and activation events all feed one piece of docking state, AutoHide, plus the bShow
 * flag. CurrentTip is set when a tip starts flashing and changes what the switch-visibility
 * command does until flashing stops.
 */
namespace GalvoLio
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Infragistics.Windows.DataPresenter;
    using H.NotifyIcon;
    using MoreFoundClass.Data;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ContextMenu ToolTip

        /// <summary>
        /// One-shot timer that hides CurrentPopup. Its Interval is rewritten before each start: 1 s
        /// after leaving a row, 100 ms after leaving the popup.
        /// </summary>
        private DispatcherTimer ClosePopupTimer = new DispatcherTimer();

        /// <summary>
        /// One-shot timer, 500 ms, that opens CurrentPopup once the pointer has rested on a grid
        /// row.
        /// </summary>
        private DispatcherTimer OpenPopupTimer = new DispatcherTimer();

        private Dictionary<object, FrameworkElement> EmptyTips = new Dictionary<object, FrameworkElement>();

        #endregion ContextMenu ToolTip

        /// <summary>
        /// Wrapper around RealTimeDocument, created in MainWindow_Loaded. Its OnTextChanged event
        /// drives auto-scrolling and hides the empty placeholder.
        /// </summary>
        public FlowDocumentClass FlowDocument { get; set; }

        /// <summary>
        /// Blink timer for the tray icon. It is configured in InitTimerTrayIcon and only runs
        /// between StartFlashTrayIcon and StopFlashTrayIcon.
        /// </summary>
        private DispatcherTimer dtTrayIcon = new DispatcherTimer();

        /// <summary>
        /// The four icons loaded from resources, which live for the whole window lifetime.
        /// SetFlashIcon checks this set before disposing CurrentIcon, so a shared icon is never
        /// disposed when it is replaced.
        /// </summary>
        private HashSet<Icon> SystemIcon = new HashSet<Icon>();

        /// <summary>
        /// The tray icons and command bindings are set up before InitializeComponent, so the
        /// bindings already exist on the window when the XAML controls are created.
        /// </summary>
        public MainWindow()
        {
            //重点实现在任务栏上闪烁图片问题,
            InitTimerTrayIcon();
            InitAllCommands();
            InitializeComponent();
            // This runs after InitializeComponent because FindResource only finds "NotifyMenu"
            // once the window's XAML resources are loaded. The same applies to HttpGrid and the
            // popups used by InitTips.
            CommonCommands.Instance.CopyCommands(this, FindResource("NotifyMenu") as ContextMenu);
            MainDataClass.Instance.InitXamDataGrid(this.HttpGrid, this);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.Closed += new EventHandler(MainWindow_Closed);
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
            this.BottomStatusBar.DataContext = MainDataClass.MainData.SettingConfig.StatusText;
            this.InitAutoHide();
            this.InitTips();
        }

        /// <summary>
        /// Clips the background image to a rounded rectangle (radius 5) the size of mainBorder. The
        /// geometry holds a fixed Rect, so it has to be rebuilt on every size change.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RectangleGeometry rectangleGeometry = new RectangleGeometry();
            rectangleGeometry.RadiusX = 5;
            rectangleGeometry.RadiusY = 5;
            rectangleGeometry.Rect = new Rect(0, 0, mainBorder.ActualWidth, mainBorder.ActualHeight);
            backgroundImage.Clip = rectangleGeometry;
        }

        /// <summary>
        /// Stores each group row's expansion state in its HttpGroup.Tag before the grid goes away.
        /// HttpGrid_Loaded reads it back.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            foreach (DataRecord groupRecord in this.HttpGrid.Records)
            {
                if (groupRecord.DataItem is HttpGroup)
                {
                    (groupRecord.DataItem as HttpGroup).Tag = groupRecord.IsExpanded;
                }
            }
            // Disposing the tray icon removes it from the notification area when the window
            // closes.
            this.NotifyIcon.Dispose();
        }

        /// <summary>
        /// Runs once the template parts exist. Rows in the alternate colour get a light blue-grey
        /// background. The empty-list alert is shown only when no pages exist at load time.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.FlowDocument = new FlowDocumentClass(this.RealTimeDocument);
            this.FlowDocument.OnTextChanged += FlowDocument_OnTextChanged;
            this.FlowDocument.BackgroundAlternate = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 248, 251));
            if (MainDataClass.MainData.SystemAll.Items.Count == 0)
            {
                this.HttpPageEmptyAlert.Visibility = Visibility.Visible;
            }
            // Caps the window 100 units below the work-area height. With a 1040-unit work area,
            // for example, the window can grow to 940.
            MaxHeight = SystemParameters.WorkArea.Height - 100;
        }

        /// <summary>
        /// The first ScrollViewer reported by FlowScrollViewerScrollChanged. It stays null until
        /// that event fires, so no auto-scrolling happens before it.
        /// </summary>
        private ScrollViewer scrollViewer = null;

        /// <summary>
        /// Captures the ScrollViewer that raised the event and then detaches itself, so the lookup
        /// happens once.
        /// </summary>
        private void FlowScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            scrollViewer = e.OriginalSource as ScrollViewer;
            scrollViewer.ScrollChanged -= FlowScrollViewerScrollChanged;
        }

        /// <summary>
        /// Each text change scrolls to the newest content, if a ScrollViewer has been captured, and
        /// hides the empty placeholder. Nothing here shows the placeholder again.
        /// </summary>
        private void FlowDocument_OnTextChanged(object sender, EventArgs e)
        {
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToBottom();
            }
            this.FlowDocumentEmpty.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The hint over the shortcut text box hides while the box has focus.
        /// </summary>
        private void AppendShortcutText_GotFocus(object sender, RoutedEventArgs e)
        {
            AppendShortcutTip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The hint comes back on losing focus only when the box is still empty. Typed text keeps
        /// it hidden.
        /// </summary>
        private void AppendShortcutText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty((sender as TextBox).Text))
            {
                AppendShortcutTip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Restores the group expansion saved in HttpGroup.Tag by MainWindow_Closed. A group whose
        /// Tag is not a bool, such as one with no saved state, starts expanded.
        /// </summary>
        private void HttpGrid_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (DataRecord groupRecord in this.HttpGrid.Records)
            {
                if (groupRecord.DataItem is HttpGroup)
                {
                    if ((groupRecord.DataItem as HttpGroup).Tag is bool)
                        groupRecord.IsExpanded = (bool)(groupRecord.DataItem as HttpGroup).Tag;
                    else groupRecord.IsExpanded = true;
                }
            }
            // Detaches after the first run because Loaded fires again whenever the grid re-enters
            // the visual tree. Without this, the user's current expansion would be reset each
            // time.
            this.HttpGrid.Loaded -= HttpGrid_Loaded;
        }

        #region Background Methods for FlashIcon On Task Bar

        /// <summary>
        /// Default tray icon, restored whenever flashing stops.
        /// </summary>
        private Icon GalvoLioIcon;

        /// <summary>
        /// Icon the blink timer flashes. It can be a shared icon from SystemIcon or a per-tip icon
        /// loaded from a file, and only the file-loaded kind is disposed when replaced.
        /// </summary>
        private Icon CurrentIcon;

        private Icon SystemMessageIcon;

        private Icon HttpDefaultIcon;

        private Icon KeywordDefaultIcon;

        /// <summary>
        /// Blink phase, flipped on every timer tick. While it is true a copy of CurrentIcon is
        /// shown; while it is false the tray shows no icon.
        /// </summary>
        private bool ShowBlankIcon;

        /// <summary>
        /// Chooses the icon to flash for a tip and records the tip. It does not start the timer;
        /// StartFlashTrayIcon does that. Tips with an empty Image are ignored. The work is
        /// marshalled through a synchronous Dispatcher.Invoke so it runs on the UI thread. If the
        /// Image string is not a valid URI, the Uri constructor throws outside the inner try, and
        /// the outer catch swallows it, leaving CurrentIcon and CurrentTip unchanged.
        /// </summary>
        public void SetFlashIcon(HtmlTipNode tipNode)
        {
            if (!String.IsNullOrEmpty(tipNode.Image))
            {
                try
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    Uri imageUri = new Uri(tipNode.Image);
                    try
                    {
                        if (imageUri.IsFile)
                        {
                            // A file image is loaded as a new icon, so the previous icon is
                            // disposed first unless it is one of the shared icons.
                            if (CurrentIcon != null && !SystemIcon.Contains(CurrentIcon))
                                CurrentIcon.Dispose();
                            CurrentIcon = new Icon(imageUri.LocalPath);
                        }
                        else
                        {
                            // Only System and Keyword tips replace CurrentIcon on this branch.
                            // Other tip types keep the current icon, so it must not be disposed
                            // for them.
                            if ((tipNode.TipType == TipType.System || tipNode.TipType == TipType.Keyword) && CurrentIcon != null && !SystemIcon.Contains(CurrentIcon))
                                CurrentIcon.Dispose();
                            if (tipNode.TipType == TipType.System)
                            {
                                CurrentIcon = SystemMessageIcon;
                            }
                            else if (tipNode.TipType == TipType.Keyword)
                            {
                                CurrentIcon = KeywordDefaultIcon;
                            }
                        }
                    }
                    catch
                    {
                        // Any failure, such as an unreadable icon file, falls back to the shared
                        // web-page icon. CurrentTip is still recorded.
                        CurrentIcon = HttpDefaultIcon;
                    }
                    CurrentTip = tipNode;
                }));
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Loads the four shared icons and registers them in SystemIcon so SetFlashIcon never
        /// disposes them. The timer is wired but left disabled.
        /// </summary>
        private void InitTimerTrayIcon()
        {
            //根据配置初始化Icon
            GalvoLioIcon = (GetIconFromResource("/Images/Galvolio.ico"));
            SystemMessageIcon = (GetIconFromResource("/Images/Flash.ico"));
            HttpDefaultIcon = (GetIconFromResource("/Images/网页默认图标.ico"));
            KeywordDefaultIcon = (GetIconFromResource("/Images/关键字默认.ico"));
            SystemIcon.Add(GalvoLioIcon);
            SystemIcon.Add(SystemMessageIcon);
            SystemIcon.Add(HttpDefaultIcon);
            SystemIcon.Add(KeywordDefaultIcon);
            dtTrayIcon.Tick += new EventHandler(OnTrayIconTimer);
            // 5,000,000 ticks of 100 ns is 0.5 s per phase, so one show/hide cycle of the tray
            // icon takes 1 s.
            this.dtTrayIcon.Interval = new TimeSpan(5000000);
        }

        /// <summary>
        /// Reads an icon from an application resource given by a relative path. Any failure returns
        /// null, which callers tolerate: StopFlashTrayIcon uses ?.Clone, and the tick handler stops
        /// on a null CurrentIcon.
        /// </summary>
        private Icon GetIconFromResource(string iconUri)
        {
            try
            {
                Uri uri = new Uri(iconUri, UriKind.Relative);
                System.Windows.Resources.StreamResourceInfo resource = System.Windows.Application.GetResourceStream(uri);
                return new Icon(resource.Stream);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// One blink step. It alternates between showing a fresh copy of CurrentIcon and clearing
        /// the icon. If no flash icon has been chosen, it stops flashing and restores the default
        /// icon instead.
        /// </summary>
        private void OnTrayIconTimer(object sender, EventArgs e)
        {
            if (CurrentIcon != null)
            {
                ShowBlankIcon = !ShowBlankIcon;
                // The tray icon disposes the icon it replaces, so it is given copies.
                NotifyIcon.Icon = ShowBlankIcon ? (Icon)CurrentIcon.Clone() : null;
            }
            else
            {
                StopFlashTrayIcon();
            }
        }

        /// <summary>
        /// Starts blinking with whatever CurrentIcon is at the moment. SetFlashIcon is expected to
        /// have chosen it already.
        /// </summary>
        public void StartFlashTrayIcon()
        {
            dtTrayIcon.IsEnabled = true;
        }

        /// <summary>
        /// Clearing CurrentTip makes the switch-visibility command toggle the window again.
        /// CurrentIcon is kept, so a later StartFlashTrayIcon resumes with the same icon.
        /// </summary>
        public void StopFlashTrayIcon()
        {
            dtTrayIcon.IsEnabled = false;
            CurrentTip = null;
            NotifyIcon.Icon = (Icon)GalvoLioIcon?.Clone();
        }

        #endregion Background Methods for FlashIcon On Task Bar

        /// <summary>
        /// On every mouse move over the tray icon, records in the balloon window's CloseTimer.Tag
        /// whether any balloon tips are queued, then starts that timer.
        /// </summary>
        private void NotifyIconTrayMouseMove(object sender, RoutedEventArgs e)
        {
            if (MainDataClass.MainData.BalloonTips.Count > 0)
            {
                if ((MainDataClass.WindowBalloon.CloseTimer.Tag == null) || (!(bool)MainDataClass.WindowBalloon.CloseTimer.Tag))
                {
                    MainDataClass.WindowBalloon.CloseTimer.Tag = true;
                }
            }
            else
            {
                MainDataClass.WindowBalloon.CloseTimer.Tag = false;
            }
            MainDataClass.WindowBalloon.CloseTimer.Start();
        }

        private void ThemeSelectorMouseLeave(object sender, MouseEventArgs e)
        {
            ThemeSelector.IsOpen = false;
        }

        /// <summary>
        /// The button's Tag must hold the ListBox, and every item in its ItemsSource must be an
        /// HtmlImageNode. Every item is flagged as selected.
        /// </summary>
        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            ListBox listbox = (sender as Button).Tag as ListBox;
            System.Collections.IEnumerable items = listbox.ItemsSource;
            foreach (object item in items)
            {
                HtmlImageNode image = item as HtmlImageNode;
                image.Flag = true;
            }
        }

        /// <summary>
        /// Adds a page for each flagged item whose normalised URL (AbsoluteUri) is not already in
        /// SystemAll.ItemsHash. The node text becomes the page title. A dialog appears only if at
        /// least one page was added. Flags are left set after adding.
        /// </summary>
        private void AddPage_Click(object sender, RoutedEventArgs e)
        {
            ListBox listbox = (sender as Button).Tag as ListBox;
            System.Collections.IEnumerable items = listbox.ItemsSource;
            bool HasPages = false;
            foreach (object item in items)
            {
                HtmlImageNode image = item as HtmlImageNode;
                if (image.Flag)
                {
                    Uri uri = CommonMethod.GetUriFromUrl(image.Href);
                    if (!MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(uri.AbsoluteUri))
                    {
                        HttpPage page = MainDataClass.MainData.CreateDefaultHttpPage(uri);
                        page.Title = image.Text;
                        MainDataClass.MainData.AddToCurrentGroup(page);
                        HasPages = true;
                    }
                }
            }
            if (HasPages)
            {
                // The button's Canvas.Right offset chooses the confirmation. A button placed at
                // Right = 10 opens AddPageDialog; a button at any other offset, for example 40,
                // opens AddPageSuccessShortCut.
                if (Canvas.GetRight(sender as Button) == 10.0)
                    new AddPageDialog(this).ShowDialog();
                else
                    new AddPageSuccessShortCut(this).ShowDialog();
            }
        }

        /// <summary>
        /// Same selection behaviour as SelectAll_Click, used for the keyword list.
        /// </summary>
        private void KeyWordSelectAll_Click(object sender, RoutedEventArgs e)
        {
            ListBox listbox = (sender as Button).Tag as ListBox;
            System.Collections.IEnumerable items = listbox.ItemsSource;
            foreach (object item in items)
            {
                HtmlImageNode image = item as HtmlImageNode;
                image.Flag = true;
            }
        }

        /// <summary>
        /// Adds each flagged item's text as a keyword unless an equal string is already in
        /// Keywords. The confirmation is chosen by the button's Canvas.Right, as in AddPage_Click.
        /// </summary>
        private void AddKeyWord_Click(object sender, RoutedEventArgs e)
        {
            ListBox listbox = (sender as Button).Tag as ListBox;
            System.Collections.IEnumerable items = listbox.ItemsSource;
            bool HasKeywords = false;
            foreach (object item in items)
            {
                HtmlImageNode image = item as HtmlImageNode;
                if (image.Flag)
                {
                    if (!MainDataClass.MainData.SettingConfig.Keywords.Contains(image.Text))
                    {
                        MainDataClass.MainData.SettingConfig.Keywords.Add(image.Text);
                        HasKeywords = true;
                    }
                }
            }
            if (HasKeywords)
            {
                if (Canvas.GetRight(sender as Button) == 10.0)
                    new AddKeyWordDialog(this).ShowDialog();
                else
                    new AddPageSuccessShortCut(this).ShowDialog();
            }
        }

        /// <summary>
        /// Main tab 0 holds the monitored lists. Sub-tab 0 is pages and sub-tab 1 is keywords (see
        /// SelectKeyWords).
        /// </summary>
        public void SelectPages()
        {
            this.MainTabControl.SelectedIndex = 0;
            this.tab0Sub.SelectedIndex = 0;
        }

        public void SelectKeyWords()
        {
            this.MainTabControl.SelectedIndex = 0;
            this.tab0Sub.SelectedIndex = 1;
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the alert also gives up its layout space.
        /// </summary>
        private void HttpPageEmptyClick(object sender, RoutedEventArgs e)
        {
            this.HttpPageEmptyAlert.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Win32 imports used by MouseInWindow and the drag-end handler. They take the nested Point
        /// and Rectangle structs declared below, which shadow the System.Drawing types of the same
        /// names inside this class.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern int GetAsyncKeyState(int i);

        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        private static extern bool GetCursorPos(ref Point pt);

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRect(IntPtr hWnd, ref Rectangle rect);

        /// <summary>
        /// Called before InitializeComponent. The three groups only add to CommandBindings, so
        /// their order does not matter.
        /// </summary>
        private void InitAllCommands()
        {
            this.InitHttpCommands();
            this.InitHttpGroupCommands();
            this.InitApplicationCommands();
        }

        /// <summary>
        /// Window-level commands, handled by local methods or the shared CommonCommands instance.
        /// The paired commands (show/hide sub-title, enable/disable sound, show/hide window) have
        /// complementary CanExecute checks, so only one of each pair is enabled at a time.
        /// </summary>
        private void InitApplicationCommands()
        {
            //MainWindow相关的命令定义
            this.CommandBindings.Add(new CommandBinding(AppCommands.Minimize, AppMinimizeExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.Close, CommonCommands.Instance.AppCloseExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.CloseAll, CommonCommands.Instance.AppCloseAllExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.Save, CommonCommands.Instance.AppSaveExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.SaveSilence, CommonCommands.Instance.AppSaveSilenceExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.SetupConfig, CommonCommands.Instance.AppSetupConfigExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.Help, CommonCommands.Instance.AppHelpExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.SwitchVisibility, AppSwitchVisibilityExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.ShowMainWindow, AppShowMainWindowExecute, AppShowMainWindowCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.HideMainWindow, AppHideMainWindowExecute, AppHideMainWindowCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.ExpandAll, AppExpandAllExecute, AppGridCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.CollapsedAll, AppCollapsedAllExecute, AppGridCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.ShowSubTitle, CommonCommands.Instance.AppShowSubTitle, AppShowSubTitleCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.CloseSubTitle, CommonCommands.Instance.AppCloseSubTitle, AppCloseSubTitleCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.EnableSoundAlert, CommonCommands.Instance.AppEnableSoundAlert, AppEnableSoundCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.DisableSoundAlert, CommonCommands.Instance.AppDisableSoundAlert, AppDisableSoundCanExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.AppendShortcut, AppendShortcutExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.AppendDirect, AppendDirectExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.DeleteKeyword, CommonCommands.Instance.AppDeleteKeywordExecute));
            this.CommandBindings.Add(new CommandBinding(AppCommands.SelectTheme, AppSelectThemeExecute));
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, CommonCommands.Instance.GoToPageExecute));
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.NavigateJournal, NavigateJournalExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, CommonCommands.Instance.OpenLogFile));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.MoveNext, MoveNextExecute));
        }

        private void AppEnableSoundCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (!MainDataClass.MainData.SettingConfig.SoundTipsEnabled);
        }

        private void AppDisableSoundCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MainDataClass.MainData.SettingConfig.SoundTipsEnabled;
        }

        private void AppShowSubTitleCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (!MainDataClass.MainData.SettingConfig.ShowSubTitle);
        }

        private void AppCloseSubTitleCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MainDataClass.MainData.SettingConfig.ShowSubTitle;
        }

        /// <summary>
        /// Enabled only when the window is exactly Hidden. A Collapsed window enables neither this
        /// command nor its hide counterpart.
        /// </summary>
        private void AppShowMainWindowCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (Visibility == Visibility.Hidden);
        }

        private void AppHideMainWindowCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (Visibility == Visibility.Visible);
        }

        /// <summary>
        /// Adds the trimmed text from the shortcut box. The URL test comes first, so input that
        /// would also pass the keyword test is treated as a URL. On a duplicate or unrecognised
        /// input, a message box is shown and the text is kept so the user can correct it. The box
        /// is cleared only after a successful add.
        /// </summary>
        private void AppendShortcutExecute(object sender, ExecutedRoutedEventArgs e)
        {
            string input = AppendShortcutText.Text.Trim();
            if (String.IsNullOrEmpty(input))
            {
                new CustomMessageBoxSure("输入内容为空!", this).ShowDialog();
                return;
            }
            if (RegularExps.UrlReg2(input))
            {
                // Duplicate URLs are detected by the normalised AbsoluteUri used as the key of
                // SystemAll.ItemsHash, not by the raw text typed.
                Uri uri = CommonMethod.GetUriFromUrl(input);
                if (MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(uri.AbsoluteUri))
                {
                    new CustomMessageBoxSure("添加失败,网址已经存在!", this).ShowDialog();
                    return;
                }
                else
                {
                    HttpPage httpPage = MainDataClass.MainData.CreateDefaultHttpPage(uri);
                    MainDataClass.MainData.AddToCurrentGroup(httpPage);
                    AddPageDialog addPageDialog = new AddPageDialog(this);
                    addPageDialog.ShowDialog();
                    AppendShortcutText.Text = "";
                }
                return;
            }
            if (RegularExps.KeywordReg(input))
            {
                // Keyword duplicates are detected with an exact Contains on the stored keyword
                // strings.
                if (MainDataClass.MainData.SettingConfig.Keywords.Contains(input))
                {
                    new CustomMessageBoxSure("添加失败,关键词已经存在!", this).ShowDialog();
                    return;
                }
                else
                {
                    MainDataClass.MainData.SettingConfig.Keywords.Add(input);
                    AddKeyWordDialog addKeyWordDialog = new AddKeyWordDialog(this);
                    addKeyWordDialog.ShowDialog();
                    AppendShortcutText.Text = "";
                }
                return;
            }
            new CustomMessageBoxSure("输入内容既不是网址也不是关键词!", this).ShowDialog();
        }

        /// <summary>
        /// Adds a single HtmlImageNode passed as the command parameter. An empty Href means the
        /// node is a keyword (its Text); otherwise it is a page titled with Text. Success always
        /// shows AddPageSuccessShortCut, and a duplicate shows a message box.
        /// </summary>
        private void AppendDirectExecute(object sender, ExecutedRoutedEventArgs e)
        {
            HtmlImageNode htmlNode = e.Parameter as HtmlImageNode;
            if (String.IsNullOrEmpty(htmlNode.Href))
            {
                if (!MainDataClass.MainData.SettingConfig.Keywords.Contains(htmlNode.Text))
                {
                    MainDataClass.MainData.SettingConfig.Keywords.Add(htmlNode.Text);
                    AddPageSuccessShortCut addPageSuccess = new AddPageSuccessShortCut(this);
                    addPageSuccess.ShowDialog();
                }
                else
                {
                    new CustomMessageBoxSure("添加失败,关键词已经存在!", this).ShowDialog();
                }
                return;
            }
            Uri uri = CommonMethod.GetUriFromUrl(htmlNode.Href);
            if (!MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(uri.AbsoluteUri))
            {
                HttpPage httpPage = MainDataClass.MainData.CreateDefaultHttpPage(uri);
                httpPage.Title = htmlNode.Text;
                MainDataClass.MainData.AddToCurrentGroup(httpPage);
                AddPageSuccessShortCut addPageSuccess = new AddPageSuccessShortCut(this);
                addPageSuccess.ShowDialog();
            }
            else
            {
                new CustomMessageBoxSure("添加失败,网址已经存在!", this).ShowDialog();
            }
        }

        /// <summary>
        /// A null parameter opens the theme selector popup. A string parameter applies that theme.
        /// Any non-null parameter, string or not, closes and hides the selector.
        /// </summary>
        private void AppSelectThemeExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter == null)
            {
                ThemeSelector.Visibility = Visibility.Visible;
                ThemeSelector.IsOpen = true;
                return;
            }
            string theme = e.Parameter as string;
            if (theme != null)
            {
                MainDataClass.Instance.ApplyTheme(theme);
            }
            ThemeSelector.IsOpen = false;
            ThemeSelector.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Moves keyboard focus to the next element in tab order within the focus scope of
        /// this.Window. It does nothing when nothing is focused.
        /// </summary>
        private void MoveNextExecute(object sender, ExecutedRoutedEventArgs e)
        {
            UIElement focusedElement = System.Windows.Input.FocusManager.GetFocusedElement(this.Window) as UIElement;
            if (focusedElement != null)
            {
                focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Expand and collapse commands become available once HttpGrid exists.
        /// </summary>
        private void AppGridCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (HttpGrid != null);
        }

        /// <summary>
        /// Minimise hides the window instead of changing WindowState. This puts it in the Hidden
        /// state that AppShowMainWindowCanExecute checks for.
        /// </summary>
        private void AppMinimizeExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Passing true expands and passing false collapses every record in the grid.
        /// </summary>
        private void AppExpandAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            HttpGrid.Records.ExpandAll(true);
        }

        private void AppCollapsedAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            HttpGrid.Records.ExpandAll(false);
        }

        /// <summary>
        /// Backing field for AutoHide. It starts at None, meaning the window is not docked.
        /// </summary>
        private MainWindow.AutoHideState _autoHide;

        /// <summary>
        /// Tip currently being flashed in the tray, set by SetFlashIcon and cleared by
        /// StopFlashTrayIcon.
        /// </summary>
        private HtmlTipNode CurrentTip;

        /// <summary>
        /// While a tip is flashing, the command navigates to that tip instead of changing
        /// visibility. A docked window is only ever shown and activated; activation triggers
        /// WindowActivated, which slides it out. An undocked window toggles between Visible and
        /// Hidden.
        /// </summary>
        public void AppSwitchVisibilityExecute(object sender, ExecutedRoutedEventArgs e)
        {
            //如果在提示区域显示的有Tip
            if (CurrentTip != null)
            {
                //跳转到对应的页面
                MainDataClass.WindowBalloon.GoToPage(CurrentTip);
                return;
            }
            if (AutoHide != MainWindow.AutoHideState.None)
            {
                if (this.IsVisible == false)
                {
                    this.Visibility = Visibility.Visible;
                }
                this.Activate();
            }
            else
            {
                if (this.IsVisible == false)
                {
                    this.Visibility = Visibility.Visible;
                }
                else this.Visibility = Visibility.Hidden;
            }
        }

        private void AppHideMainWindowExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        private void AppShowMainWindowExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Maps string parameters to destinations. The two ranking lists are on main tab 1
        /// (RankTabControl 0 for web pages, 1 for keywords). The three append entries open a modal
        /// AddPageWindow on page 0 (URL), 1 (keyword) or 2 (import). Any other string is ignored.
        /// </summary>
        private void NavigateJournalExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if ((e != null) && (e.Parameter != null))
            {
                string parameter = e.Parameter.ToString();
                switch (parameter)
                {
                    case "KeywordRankingList":
                        this.MainTabControl.SelectedIndex = 1;
                        this.RankTabControl.SelectedIndex = 1;
                        break;

                    case "WebPageRankingList":
                        this.MainTabControl.SelectedIndex = 1;
                        this.RankTabControl.SelectedIndex = 0;
                        break;

                    case "AppendKeyword":
                        {
                            AddPageWindow addPageWindow = new AddPageWindow(MainDataClass.WindowMain);
                            addPageWindow.SelectPageIndex = 1;
                            addPageWindow.ShowDialog();
                        }
                        break;

                    case "AppendHttpPage":
                        {
                            AddPageWindow addPageWindow = new AddPageWindow(MainDataClass.WindowMain);
                            addPageWindow.SelectPageIndex = 0;
                            addPageWindow.ShowDialog();
                        }
                        break;

                    case "AppendImport":
                        {
                            AddPageWindow addPageWindow = new AddPageWindow(MainDataClass.WindowMain);
                            addPageWindow.SelectPageIndex = 2;
                            addPageWindow.ShowDialog();
                        }
                        break;
                }
            }
        }

        #region HttpPage & Group 相关命令及方法

        /// <summary>
        /// Group commands operate on the grid's current selection. Rename needs an active group,
        /// Append is always enabled, and the rest need a selection.
        /// </summary>
        private void InitHttpGroupCommands()
        {
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.Append, CommonCommands.Instance.HttpGroupAppendExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.Rename, HttpGroupRenameExecute, HttpGroupActiveCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.Delete, HttpGroupDeleteExecute, HttpGroupSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.GroupToRead, HttpGroupToRead, HttpGroupSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.GroupToUnRead, HttpGroupToUnRead, HttpGroupSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.GroupToSleeping, HttpGroupToSleeping, HttpGroupSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.GroupToWaiting, HttpGroupToWaiting, HttpGroupSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.GroupDelete, HttpGroupRemoveAll, HttpGroupSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpGroupCommands.GroupUpdate, HttpGroupUpdate, HttpGroupSelectCanExecute));
        }

        /// <summary>
        /// These wrappers pass this window's HttpGrid to the shared CommonCommands logic, which
        /// reads the selection from it.
        /// </summary>
        private void HttpGroupSelectCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpGroupSelectCanExecute(this.HttpGrid);
        }

        private void HttpGroupActiveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpGroupActiveCanExecute(this.HttpGrid);
        }

        private void HttpGroupRenameExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupRenameExecute(this.HttpGrid);
        }

        private void HttpGroupDeleteExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupDeleteExecute(this.HttpGrid);
        }

        private void HttpGroupToRead(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupToRead(this.HttpGrid);
        }

        private void HttpGroupToUnRead(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupToUnRead(this.HttpGrid);
        }

        private void HttpGroupToSleeping(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupToSleeping(this.HttpGrid);
        }

        private void HttpGroupToWaiting(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupToWaiting(this.HttpGrid);
        }

        private void HttpGroupRemoveAll(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupRemoveAll(this.HttpGrid);
        }

        private void HttpGroupUpdate(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpGroupUpdate(this.HttpGrid);
        }

        /// <summary>
        /// Page commands for HttpGrid. NavigateToRss reuses HttpMarkExecute but has its own RSS
        /// check. Commands bound without a CanExecute, such as NavigateToKeyword, SelectAll,
        /// UpdateAll and the priority and sub-title commands, are always enabled.
        /// </summary>
        public void InitHttpCommands()
        {
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.Append, CommonCommands.Instance.HttpAppendExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.Modify, HttpModifyExecute, HttpActiveCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.NavigateToDiff, HttpDiffExecute, HttpNavToCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.NavigateToMark, HttpMarkExecute, HttpNavToCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.NavigateToUrl, HttpUrlExecute, HttpNavToCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.NavigateToRss, HttpMarkExecute, HttpRssCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.NavigateToKeyword, HttpMarkKeywordExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.NavigateTo, NavigateToExecute, NavigateToCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.Delete, HttpDeleteExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.DeleteFromGroup, HttpDeleteFromGroupExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.CopyTo, HttpCopyToExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.MoveTo, HttpMoveToExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.ToSleeping, HttpToSleepingExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.ToWaiting, HttpToWaitingExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.ToRead, HttpToReadExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.ToUnRead, HttpToUnReadExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.Update, HttpUpdateExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.SelectAll, HttpSelectAllExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.UpdateAll, CommonCommands.Instance.HttpUpdateAllExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.MarkNormal, HttpMarkNormalExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.OnlyMarkKeyword, HttpOnlyMarkKeywordExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.AlertNormal, HttpAlertNormalExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.OnlyAlertKeyword, HttpOnlyAlertKeywordExecute, HttpSelectCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.ReCheck, HttpReLoginExecute, HttpLoginCanExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.ShowSubTitle, HttpShowSubTitleExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.HideSubTitle, HttpHideSubTitleExecute));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.SetPriority, HttpSetPriority));
            this.CommandBindings.Add(new CommandBinding(HttpPageCommands.UnSetPriority, HttpUnSetPriority));
        }

        public void NavigateToCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.NavigateToCanExecute(HttpGrid);
        }

        private void HttpSelectCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpSelectCanExecute(this.HttpGrid);
        }

        private void HttpMoveToCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpMoveToCanExecute(this.HttpGrid);
        }

        private void HttpCopyToCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpCopyToCanExecute(this.HttpGrid);
        }

        private void HttpActiveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpActiveCanExecute(HttpGrid);
        }

        private void HttpKeywordActiveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpActiveCanExecute(KeywordGrid);
        }

        private void HttpNavToCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpNavToCanExecute(HttpGrid);
        }

        private void HttpRssCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpRssCanExecute(HttpGrid);
        }

        private void HttpLoginCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommonCommands.Instance.HttpLoginCanExecute(HttpGrid);
        }

        private void NavigateToExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.NavigateToExecute(this.HttpGrid);
        }

        private void HttpModifyExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpModifyExecute(this.HttpGrid);
        }

        private void HttpDiffExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpDiffExecute(HttpGrid);
        }

        private void HttpMarkExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpMarkExecute(this.HttpGrid);
        }

        /// <summary>
        /// Works on the HttpPage passed as the command parameter rather than on the grid selection,
        /// and marks it read (Normal) after navigating. Any other parameter is ignored.
        /// </summary>
        private void HttpMarkKeywordExecute(object sender, ExecutedRoutedEventArgs e)
        {
            HttpPage page = e.Parameter as HttpPage;
            if (page != null)
            {
                CommonCommands.Instance.HttpMarkExecute(page);
                page.ReadState = ReadState.Normal;
            }
        }

        private void HttpUrlExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpUrlExecute(this.HttpGrid);
        }

        private void HttpDeleteExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpDeleteExecute(HttpGrid);
        }

        private void HttpDeleteFromGroupExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpDeleteFromGroupExecute(HttpGrid);
        }

        private void HttpToSleepingExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpToSleepingExecute(this.HttpGrid);
        }

        private void HttpToWaitingExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpToWaitingExecute(HttpGrid);
        }

        /// <summary>
        /// Read and unread share one CommonCommands method and differ only in the ReadState passed.
        /// </summary>
        private void HttpToReadExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpReadStateExecute(this.HttpGrid, ReadState.Normal);
        }

        private void HttpToUnReadExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpReadStateExecute(this.HttpGrid, ReadState.Unread);
        }

        private void HttpUpdateExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpUpdateExecute(this.HttpGrid);
        }

        private void HttpSelectAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpSelectAllExecute(HttpGrid);
        }

        private void HttpCopyToExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpCopyToExecute(HttpGrid, e);
        }

        private void HttpMoveToExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpMoveToExecute(HttpGrid, e);
        }

        /// <summary>
        /// The boolean chooses keyword-only marking (true) or normal marking (false). The alert
        /// commands below follow the same pattern.
        /// </summary>
        private void HttpMarkNormalExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpMarkKeywordExecute(this.HttpGrid, false);
        }

        private void HttpOnlyMarkKeywordExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpMarkKeywordExecute(this.HttpGrid, true);
        }

        private void HttpAlertNormalExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpAlertKeywordExecute(this.HttpGrid, false);
        }

        private void HttpOnlyAlertKeywordExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpAlertKeywordExecute(this.HttpGrid, true);
        }

        private void HttpReLoginExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpReLoginExecute(HttpGrid);
        }

        private void HttpShowSubTitleExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpSubTitleChangeExecute(this.HttpGrid, true);
        }

        private void HttpHideSubTitleExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpSubTitleChangeExecute(this.HttpGrid, false);
        }

        /// <summary>
        /// Setting priority passes -1 and clearing it passes 0 to the same CommonCommands method.
        /// </summary>
        private void HttpSetPriority(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpSetPriority(this.HttpGrid, -1);
        }

        private void HttpUnSetPriority(object sender, ExecutedRoutedEventArgs e)
        {
            CommonCommands.Instance.HttpSetPriority(this.HttpGrid, 0);
        }

        #endregion HttpPage & Group 相关命令及方法

        #region Form Change Size And Show or Hide

        /// <summary>
        /// Laid out like the native POINT (two 32-bit ints in order) so GetCursorPos can fill it.
        /// The values are screen pixels.
        /// </summary>
        private struct Point
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Laid out like the native RECT: left, top, right, bottom as 32-bit ints. Buttom is the
        /// bottom edge filled by GetWindowRect.
        /// </summary>
        private struct Rectangle
        {
            public int Left;
            public int Top;
            public int Right;
            public int Buttom;
        }

        /// <summary>
        /// Screen edge the window is docked to. None means it floats freely, and there is no bottom
        /// edge.
        /// </summary>
        public enum AutoHideState
        {
            None = 0,
            Left,
            Top,
            Right
        }

        /// <summary>
        /// Plain property with no side effects. A change takes effect on the next mouse-enter,
        /// mouse-leave or activation event.
        /// </summary>
        public MainWindow.AutoHideState AutoHide
        {
            get { return this._autoHide; }
            set { this._autoHide = value; }
        }

        /// <summary>
        /// Docking is driven by window activation, mouse enter/leave, and the static drag events of
        /// DragMoveExtention, which decide which edge applies.
        /// </summary>
        private void InitAutoHide()
        {
            this.Activated += new EventHandler(WindowActivated);
            this.Deactivated += new EventHandler(WindowDeactivated);
            DragMoveExtention.DragAndMoveStarted += new EventHandler(DragMoveExtention_DragAndMoveStarted);
            DragMoveExtention.DragAndMoveEnded += new EventHandler(DragMoveExtention_DragAndMoveEnded);
            this.MouseEnter += new MouseEventHandler(WindowMouseEnter);
            this.MouseLeave += new MouseEventHandler(WindowMouseLeave);
        }

        /// <summary>
        /// Slides the docked window fully on screen over 0.2 s. FillBehavior.Stop returns Left or
        /// Top to its base value when the animation ends, so AnimationCompleted writes the final
        /// position. bShow is set immediately, before the animation finishes, and is set even when
        /// AutoHide is None and nothing animates.
        /// </summary>
        private void AnimateShowWindow()
        {
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.Duration = TimeSpan.FromSeconds(0.2);
                animation.Completed += new EventHandler(AnimationCompleted);
                animation.FillBehavior = FillBehavior.Stop;
                if (this.AutoHide == AutoHideState.Left)
                {
                    animation.To = 0;
                    this.BeginAnimation(System.Windows.Window.LeftProperty, animation);
                }
                else if (this.AutoHide == AutoHideState.Top)
                {
                    animation.To = 0;
                    this.BeginAnimation(System.Windows.Window.TopProperty, animation);
                }
                else if (this.AutoHide == AutoHideState.Right)
                {
                    // For the right edge the visible Left is the work-area width minus the window
                    // width. For example, 1920 - 300 gives 1620.
                    animation.To = (int)SystemParameters.WorkArea.Width - this.Width;
                    this.BeginAnimation(System.Windows.Window.LeftProperty, animation);
                }
                bShow = true;
            }
        }

        /// <summary>
        /// Whether the last animation slid the window in (true) or out (false). AnimationCompleted
        /// uses it to choose the final position.
        /// </summary>
        private bool bShow;

        /// <summary>
        /// Set when a drag ends away from every edge, so the next MouseLeave is swallowed once.
        /// </summary>
        private bool bDragEnd;

        /// <summary>
        /// Time the last drag ended. Animation completions within 0.1 s of it are ignored.
        /// </summary>
        private DateTime timeDragEnd;

        /// <summary>
        /// Slides the docked window off screen, leaving a 2-pixel strip as a hover target. It does
        /// nothing while the cursor is inside the window, or when the window is not actually at its
        /// docked edge. On those early returns bShow keeps its previous value.
        /// </summary>
        private void AnimateHideWindow()
        {
            if (MouseInWindow())
                return;
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.Duration = TimeSpan.FromSeconds(0.2);
                animation.FillBehavior = FillBehavior.Stop;
                animation.Completed += new EventHandler(AnimationCompleted);
                if (this.AutoHide == AutoHideState.Left)
                {
                    if (this.Left > 0)
                        return;
                    // With ActualWidth 300, Left becomes -298, so 2 units stay visible at the left
                    // edge.
                    animation.To = 2 - this.ActualWidth;
                    this.BeginAnimation(System.Windows.Window.LeftProperty, animation);
                }
                else if (this.AutoHide == AutoHideState.Top)
                {
                    if (this.Top > 0)
                        return;
                    animation.To = 2 - this.ActualHeight;
                    this.BeginAnimation(System.Windows.Window.TopProperty, animation);
                }
                else if (this.AutoHide == AutoHideState.Right)
                {
                    if (this.Left < SystemParameters.WorkArea.Width - this.ActualWidth)
                        return;
                    // With a 1920-wide work area, Left becomes 1918, leaving the last 2 units of
                    // the window on screen.
                    animation.To = (int)SystemParameters.WorkArea.Width - 2;
                    this.BeginAnimation(System.Windows.Window.LeftProperty, animation);
                }
                bShow = false;
            }
        }

        /// <summary>
        /// Writes the final docked position as the property's base value, because the animation
        /// does not hold it. Completions within 0.1 s of a drag end are skipped so the position the
        /// drag just set is not overwritten.
        /// </summary>
        private void AnimationCompleted(object sender, EventArgs e)
        {
            DateTime currentTime = DateTime.Now;
            if ((currentTime - timeDragEnd).TotalSeconds <= 0.1)
                return;
            if (this.AutoHide == AutoHideState.None)
                return;
            if (this.AutoHide == AutoHideState.Left)
                this.Left = bShow ? 0 : 2 - this.ActualWidth;
            else if (this.AutoHide == AutoHideState.Right)
                this.Left = bShow ? (int)SystemParameters.WorkArea.Width - this.ActualWidth : (int)SystemParameters.WorkArea.Width - 2;
            else if (this.AutoHide == AutoHideState.Top)
                this.Top = bShow ? 0 : 2 - this.ActualHeight;
        }

        /// <summary>
        /// The first leave after a drag that ended away from every edge is consumed by clearing
        /// bDragEnd, so that leave does not trigger a hide.
        /// </summary>
        private void WindowMouseLeave(object sender, MouseEventArgs e)
        {
            if (bDragEnd)
            {
                bDragEnd = false;
                return;
            }
            if (this.AutoHide != AutoHideState.None)
                this.AnimateHideWindow();
        }

        private void WindowMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.AutoHide != AutoHideState.None)
                this.AnimateShowWindow();
        }

        #region DraggingMove Window

        //// DragAndMove
        private void DragMoveExtention_DragAndMoveStarted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only acts when the cursor is inside the window. The checks run in the order left, right,
        /// top, so a window dropped at the top-left corner docks Left. The right test uses the
        /// primary screen width: with Width 300 and a 1920 screen, Left 1650 gives 1950, which is
        /// at least 1920, so the window docks Right.
        /// </summary>
        private void DragMoveExtention_DragAndMoveEnded(object sender, EventArgs e)
        {
            if (!MouseInWindow())
                return;
            Point pointCursor = new Point();
            GetCursorPos(ref pointCursor);
            if (this.Left <= 0)
                this.AutoHide = AutoHideState.Left;
            else if (this.Left + this.Width >= SystemParameters.PrimaryScreenWidth)
                this.AutoHide = AutoHideState.Right;
            else if (this.Top <= 0)
                this.AutoHide = AutoHideState.Top;
            else
            {
                this.AutoHide = AutoHideState.None;
                bDragEnd = true;
            }
            timeDragEnd = DateTime.Now;
        }

        #endregion DraggingMove Window

        private void WindowActivated(object sender, EventArgs e)
        {
            if (this.AutoHide != AutoHideState.None)
                this.AnimateShowWindow();
        }

        private void WindowDeactivated(object sender, EventArgs e)
        {
            if (this.AutoHide != AutoHideState.None)
                this.AnimateHideWindow();
        }

        /// <summary>
        /// Compares the cursor position with the window's screen rectangle, both in physical pixels
        /// from Win32. The bounds are inclusive, so a cursor exactly on the right or bottom edge
        /// counts as inside.
        /// </summary>
        private bool MouseInWindow()
        {
            Rectangle rect = new Rectangle();
            WindowInteropHelper wih = new WindowInteropHelper(this);
            GetWindowRect(wih.Handle, ref rect);
            Point pointCursor = new Point();
            GetCursorPos(ref pointCursor);
            if (pointCursor.X >= rect.Left
                && pointCursor.X <= rect.Right
                && pointCursor.Y >= rect.Top
                && pointCursor.Y <= rect.Buttom)
                return true;
            return false;
        }

        #endregion Form Change Size And Show or Hide

        #region ToolTip

        /// <summary>
        /// The row handlers are class handlers, so they fire for every DataRecordPresenter in the
        /// application, not only those in HttpGrid. The popups' own enter and leave events cancel
        /// or restart the close timer, so moving from a row into its popup keeps the popup open.
        /// </summary>
        private void InitTips()
        {
            EventManager.RegisterClassHandler(typeof(DataRecordPresenter),

                   DataRecordPresenter.MouseEnterEvent, new MouseEventHandler(DataRecordPresenterMouseEnter));

            EventManager.RegisterClassHandler(typeof(DataRecordPresenter),

                   DataRecordPresenter.MouseLeaveEvent, new MouseEventHandler(DataRecordPresenterMouseLeave));

            // 500 × 10,000 ticks is 500 ms of hover before a popup opens. The close interval set
            // below is 200 ms.
            OpenPopupTimer.Interval = new TimeSpan(500 * 10000);

            OpenPopupTimer.Tick += new EventHandler(OpenPopupTimerTick);

            ClosePopupTimer.Interval = new TimeSpan(200 * 10000);

            ClosePopupTimer.Tick += new EventHandler(ClosePopupTimerTick);

            HttpPageDetailPopup.MouseEnter += new MouseEventHandler(PopupMouseEnter);

            HttpPageDetailPopup.MouseLeave += new MouseEventHandler(PopupMouseLeave);

            KeywordDetailPopup.MouseEnter += new MouseEventHandler(PopupMouseEnter);

            KeywordDetailPopup.MouseLeave += new MouseEventHandler(PopupMouseLeave);
        }

        /// <summary>
        /// One-shot: the timer stops itself and then opens the popup 100 units above the pointer.
        /// For example, a pointer at Y = 340 gives VerticalOffset 240.
        /// </summary>
        private void OpenPopupTimerTick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer).Stop();
            if (CurrentPopup != null)
            {
                CurrentPopup.Visibility = Visibility.Visible;
                CurrentPopup.IsOpen = true;
                CurrentPopup.VerticalOffset = this.MousePosition.Y - 100;
            }
        }

        /// <summary>
        /// One-shot: the timer stops itself, then hides the popup and forgets it, so the next row
        /// hover selects a popup afresh.
        /// </summary>
        private void ClosePopupTimerTick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer).Stop();
            if (CurrentPopup != null)
            {
                CurrentPopup.Visibility = Visibility.Collapsed;
                CurrentPopup.IsOpen = false;
                CurrentPopup = null;
            }
        }

        /// <summary>
        /// Window-relative pointer position captured on row enter. It positions the popup when the
        /// open timer fires.
        /// </summary>
        private System.Windows.Point MousePosition;

        private Popup CurrentPopup;

        /// <summary>
        /// Only HttpPage rows get a popup, and its type follows IsKeyword. Switching popup type
        /// closes the old popup at once. The popup is rebound to the hovered page, and an
        /// already-open popup is closed so it reopens at the new position. Setting IsEnabled to
        /// false and then true restarts the 500 ms open delay.
        /// </summary>
        private void DataRecordPresenterMouseEnter(object sender, MouseEventArgs e)
        {
            DataRecordPresenter dataRecord = sender as DataRecordPresenter;
            if (dataRecord.DataRecord.DataItem is HttpPage)
            {
                HttpPage page = dataRecord.DataRecord.DataItem as HttpPage;
                MousePosition = e.GetPosition(null);
                Popup popup = page.IsKeyword ? KeywordDetailPopup : HttpPageDetailPopup;
                if (!popup.Equals(CurrentPopup))
                {
                    if (CurrentPopup != null)
                    {
                        ClosePopupTimer.IsEnabled = false;
                        CurrentPopup.Visibility = Visibility.Collapsed;
                        CurrentPopup.IsOpen = false;
                    }
                    CurrentPopup = popup;
                }
                CurrentPopup.DataContext = page;
                this.GenSimilarContent(page);

                if (CurrentPopup.IsOpen)
                {
                    ClosePopupTimer.IsEnabled = false;
                    CurrentPopup.Visibility = Visibility.Collapsed;
                    CurrentPopup.IsOpen = false;
                }
                this.OpenPopupTimer.IsEnabled = false;
                this.OpenPopupTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Fills page.SimilarContent with random recommendations, excluding the page itself and
        /// duplicates, until it reaches the target count. Results stay on the page, so later hovers
        /// add nothing once the list is full. With an empty list the target is min(5, -1) = -1, so
        /// the loop never runs and Random.Next(0) is never reached. With eight entries, one of them
        /// the page itself, the target is min(min(5, 7), 7) = 5.
        /// </summary>
        private void GenSimilarContent(HttpPage page)
        {
            IList<HtmlImageNode> All = page.IsKeyword ? MainDataClass.MainData.DataExtention.RecommendKeyword : MainDataClass.MainData.DataExtention.RecommendWebPage;
            Random rd = new Random();
            // Only entries other than the page itself can be added, so the target never exceeds
            // how many of them there are.
            int Count = Math.Min(Math.Min(5, All.Count - 1), All.Where(n => page.IsKeyword ? !Equals(page.Title, n.Text) : !CommonMethod.UrlCompare(page.Url, n.Href)).Distinct().Count());
            try
            {
                while (page.SimilarContent.Count < Count)
                {
                    int index = rd.Next(All.Count);
                    if (!page.IsKeyword && !page.SimilarContent.Contains(All[index]) && !CommonMethod.UrlCompare(page.Url, All[index].Href))
                    {
                        page.SimilarContent.Add(All[index]);
                    }
                    else if (page.IsKeyword && !page.SimilarContent.Contains(All[index]) && !page.Title.Equals(All[index].Text))
                    {
                        page.SimilarContent.Add(All[index]);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaving a row cancels a pending open. An open popup is scheduled to close after 1 s,
        /// which leaves time to move the pointer into the popup, where PopupMouseEnter cancels the
        /// close.
        /// </summary>
        private void DataRecordPresenterMouseLeave(object sender, MouseEventArgs e)
        {
            if (this.OpenPopupTimer.IsEnabled)
            {
                this.OpenPopupTimer.Stop();
            }

            if (CurrentPopup != null && CurrentPopup.IsOpen)
            {
                ClosePopupTimer.Interval = new TimeSpan(1000 * 10000);
                ClosePopupTimer.IsEnabled = false;
                ClosePopupTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Stops any scheduled close while the pointer is over the popup.
        /// </summary>
        private void PopupMouseEnter(object sender, MouseEventArgs e)
        {
            ClosePopupTimer.IsEnabled = false;
        }

        /// <summary>
        /// Leaving the popup closes it after 100 ms. The interval is set before the timer is
        /// enabled so that this shorter delay applies.
        /// </summary>
        private void PopupMouseLeave(object sender, MouseEventArgs e)
        {
            ClosePopupTimer.Interval = new TimeSpan(100 * 10000);
            ClosePopupTimer.IsEnabled = true;
        }

        #endregion ToolTip

        #region 拖动窗口相关

        /// <summary>
        /// Only a single click starts a drag, so double clicks do not begin a move.
        /// </summary>
        private void DragAndMoveWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
                DragMoveExtention.DragAndMove(this);
        }

        #endregion 拖动窗口相关

        #region Resize Window

        /// <summary>
        /// 增加窗口缩放的处理 开始拖动窗口
        /// </summary>
        private void BeginResizeWindow(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse on the grip keeps move events arriving even after the pointer
            // leaves the grip. The anchor is in window coordinates. Marking the event handled
            // keeps parent handlers of the same press from also running.
            if (e.ClickCount == 1)
            {
                FrameworkElement framework_element = sender as FrameworkElement;
                framework_element.CaptureMouse();
                anchorPoint = e.GetPosition(null);
                isInDrag = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ends a resize only if one is in progress, releasing the capture taken by
        /// BeginResizeWindow.
        /// </summary>
        private void EndResizeWindow(object sender, MouseButtonEventArgs e)
        {
            if (isInDrag)
            {
                FrameworkElement framework_element = sender as FrameworkElement;
                framework_element.ReleaseMouseCapture();
                isInDrag = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reset to the current point after every step, so each move event applies only the
        /// distance moved since the previous one.
        /// </summary>
        System.Windows.Point anchorPoint;
        System.Windows.Point currentPoint;
        bool isInDrag = false;

        /// <summary>
        /// Both branches apply the same incremental change, clamped to MinWidth and MaxWidth. For
        /// example, Width 400 with the anchor at X 600 and the pointer at 630 gives a delta of 30,
        /// a width of 430, and a new anchor of 630.
        /// </summary>
        private void ResizeWindowWidth(object sender, MouseEventArgs e)
        {
            if (isInDrag == true)
            {
                currentPoint = e.GetPosition(null);
                double deltaHorizontal = currentPoint.X - anchorPoint.X;
                if (deltaHorizontal > 0)
                {
                    {
                        double newWidth = this.Width + deltaHorizontal;
                        newWidth = newWidth > MaxWidth ? MaxWidth : (newWidth < MinWidth ? MinWidth : newWidth);
                        this.Width = newWidth;
                        anchorPoint = currentPoint;
                    }
                }
                else
                {
                    {
                        double newWidth = this.Width + deltaHorizontal;
                        newWidth = newWidth > MaxWidth ? MaxWidth : (newWidth < MinWidth ? MinWidth : newWidth);
                        this.Width = newWidth;
                        anchorPoint = currentPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the vertical movement since the last event to Height, clamped below at
        /// MinHeight, then moves the anchor to the current point.
        /// </summary>
        private void ResizeWindowHeight(object sender, MouseEventArgs e)
        {
            if (isInDrag == true)
            {
                currentPoint = e.GetPosition(null);
                double deltaVertical = currentPoint.Y - anchorPoint.Y;
                if (deltaVertical < 0)
                {
                    {
                        double newHeight = this.Height + deltaVertical;
                        newHeight = newHeight < MinHeight ? MinHeight : newHeight;
                        this.Height = newHeight;
                        anchorPoint = currentPoint;
                    }
                }
                else
                {
                    {
                        double newHeight = this.Height + deltaVertical;
                        newHeight = newHeight < MinHeight ? MinHeight : newHeight;
                        this.Height = newHeight;
                        anchorPoint = currentPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Corner grip: applies the horizontal delta to Width, clamped to MinWidth and MaxWidth,
        /// and the vertical delta to Height, clamped below at MinHeight. Both deltas are measured
        /// from the same anchor before it moves.
        /// </summary>
        private void ResizeWindowBoth(object sender, MouseEventArgs e)
        {
            if (isInDrag == true)
            {
                currentPoint = e.GetPosition(null);
                double deltaHorizontal = currentPoint.X - anchorPoint.X;
                double deltaVertical = currentPoint.Y - anchorPoint.Y;
                if (deltaHorizontal < 0)
                {
                    {
                        double newWidth = this.Width + deltaHorizontal;
                        newWidth = newWidth > MaxWidth ? MaxWidth : (newWidth < MinWidth ? MinWidth : newWidth);
                        this.Width = newWidth;
                        anchorPoint = currentPoint;
                    }
                }
                else
                {
                    {
                        double newWidth = this.Width + deltaHorizontal;
                        newWidth = newWidth > MaxWidth ? MaxWidth : (newWidth < MinWidth ? MinWidth : newWidth);
                        this.Width = newWidth;
                        anchorPoint = currentPoint;
                    }
                }
                if (deltaVertical < 0)
                {
                    double newHeight = this.Height + deltaVertical;
                    newHeight = newHeight < MinHeight ? MinHeight : newHeight;
                    this.Height = newHeight;
                    anchorPoint = currentPoint;
                }
                else
                {
                    double newHeight = this.Height + deltaVertical;
                    newHeight = newHeight < MinHeight ? MinHeight : newHeight;
                    this.Height = newHeight;
                    anchorPoint = currentPoint;
                }
            }
        }
        #endregion
    }
}
