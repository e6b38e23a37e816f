/*
 * Shows a full-width ticker window with two rows that scroll right to left: a system row fed by
 * UIControler.Instance.SystemMessages.PopHead and an update row fed by UpdateMessages.GetNextItem.
 * A 10 ms DispatcherTimer drives MoveTimer_Tick, which shifts each TextBlock by the elapsed time,
 * drops those past the left edge, and appends the next item once the rightmost one leaves enough
 * room. Hovering an item pauses its row, and clicking an item with an http or https Tag opens it
 * and marks it read. A separate HeaderN appears on mouse enter and hides one second after the
 * mouse leaves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using MoreFoundClass.Data;
using MoreFoundClass.Analyst;
using System.Windows.Interop;
using System.Diagnostics;

namespace GalvoLio.SubTitle
{
    /// <summary>
    /// WindowN.xaml 的交互逻辑
    /// </summary>
    public partial class WindowN : Window, IMovableText
    {
        /// <summary>
        /// Companion header window. It must exist before InitEvents, which subscribes to its mouse
        /// events, and before Update, which calls its UpdateCheck.
        /// </summary>
        private HeaderN header;
        private DragMoveExtention dragMove;
        /// <summary>
        /// One-second delay that collapses the header and border. Leaving the window or header
        /// starts it, entering either stops it, and its own tick stops it, so it fires once.
        /// </summary>
        private DispatcherTimer showTimer;
        private DispatcherTimer moveTimer;
        private static readonly int milliInterval = 10;
        /// <summary>
        /// bPause is set by Pause and cleared by Start. bSystemPause and bUpdatePause come from
        /// hovering an item and freeze only that item's row.
        /// </summary>
        private bool bPause;
        private bool isRunning;
        private bool bShowTip;
        /// <summary>
        /// Counts moved ticks after ShowTip; the tip is placed when the count reaches 5.
        /// </summary>
        private int iDelay;
        private string sTip;
        /// <summary>
        /// DateTime.MinValue means no tick has been timed yet. MoveTimer_Tick then only records the
        /// time, so the first move after a start, pause or hide never uses a long gap.
        /// </summary>
        private DateTime lastUpdate;
        private bool bSystemPause;
        private bool bUpdatePause;
        private TextProperty CurrentSetting { get; set; }
        /// <summary>
        /// Read from the stHeight resource on every access. LocateHeader uses it to decide whether
        /// the header fits above the window.
        /// </summary>
        private double HeaderHeight
        {
            get
            {
                double height = (double)FindResource("stHeight");
                return height;
            }
        }
        public bool IsPause
        {
            get
            {
                return bPause;
            }
        }
        private double Speed
        {
            get
            {
                return CurrentSetting.Speed;
            }
        }
        /// <summary>
        /// Four times the font size. The update row needs this gap after its last item before
        /// adding another, and the system row needs a third of it; with FontSize 30 that is 120 and
        /// 40.
        /// </summary>
        private double TextMargin
        {
            get
            {
                return CurrentSetting.FontSize * 4;
            }
        }
        /// <summary>
        /// Holds the next system item to show, not the one on screen. MoveTimer_Tick renders the
        /// held value and then fetches a replacement, so the very first fetch renders nothing
        /// because the held value starts out null.
        /// </summary>
        public DataItem SystemItem
        {
            get;
            set;
        }
        /// <summary>
        /// Same held-next scheme for the update row. The held item is also passed to GetNextItem as
        /// the current position, and Prev overwrites it.
        /// </summary>
        public DataItem UpdateItem
        {
            get;
            set;
        }
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
        }
        /// <summary>
        /// These lists mirror the children of sysCvs and updateCvs in the order they were added.
        /// Each new item starts at the right edge, so the last entry is the rightmost one, which
        /// MoveTimer_Tick checks for room.
        /// </summary>
        private List<FrameworkElement> systemUIs = new List<FrameworkElement>();
        private List<FrameworkElement> updateUIs = new List<FrameworkElement>();
        /// <summary>
        /// Steps run in this order because InitEvents needs header and Update needs header and
        /// CurrentSetting. Exceptions are logged and not rethrown, so a failure leaves the window
        /// built only as far as the steps that finished.
        /// </summary>
        public WindowN()
        {
            try
            {
                InitializeComponent();
                this.Left = 0;
                this.Width = SystemParameters.WorkArea.Width;
                // WindowN_Closed writes Top back to the same setting, so the window reopens at its
                // last height on screen.
                this.Top = SubTitleConfig.Instance.NormalMode.Top;
                header = new HeaderN(this);
                InitEvents();
                InitTimer();
                Update();
            }
            catch (System.Exception ex)
            {
                MoreFoundClass.Data.MFLogWriter.Instance.WriteLog(ex);
            }
        }
        /// <summary>
        /// 窗体关闭要做的事情
        /// </summary>
        private void WindowN_Closed(object sender, EventArgs e)
        {
            moveTimer.Stop();
            showTimer.Stop();
            SubTitleConfig.Instance.NormalMode.Top = this.Top;
        }
        private void InitTimer()
        {
            showTimer = new DispatcherTimer();
            showTimer.Interval = TimeSpan.FromSeconds(1);
            showTimer.Tick += new EventHandler(ShowTimer_Tick);
            moveTimer = new DispatcherTimer();
            moveTimer.Interval = TimeSpan.FromMilliseconds(milliInterval);
            moveTimer.Tick += new EventHandler(MoveTimer_Tick);
        }
        private void InitEvents()
        {
            this.MouseEnter += new MouseEventHandler(WindowN_MouseEnter);
            this.MouseLeave += new MouseEventHandler(WindowN_MouseLeave);
            this.MouseDown += new MouseButtonEventHandler(WindowN_MouseDown);
            this.LocationChanged += new EventHandler(WindowN_LocationChanged);
            this.Closed += new EventHandler(WindowN_Closed);
            header.MouseEnter += new MouseEventHandler(Header_MouseEnter);
            header.MouseLeave += new MouseEventHandler(Header_MouseLeave);
            dragMove = new DragMoveExtention();
            dragMove.DragAndMoveEnded += new EventHandler(DragMoveExtention_DragAndMoveEnded);
        }
        #region 更新
        /// <summary>
        /// 初始化需滚动的文字
        /// </summary>
        private void InitMovableText()
        {
            // Both canvases and both lists are cleared together so each list keeps matching its
            // canvas.
            updateCvs.Children.Clear();
            sysCvs.Children.Clear();
            updateUIs.Clear();
            systemUIs.Clear();
            Update();
        }
        private void ShowTimer_Tick(object sender, EventArgs e)
        {
            header.Visibility = Visibility.Collapsed;
            border.Visibility = Visibility.Collapsed;
            showTimer.Stop();
        }
        private void Header_MouseLeave(object sender, MouseEventArgs e)
        {
            showTimer.Start();
        }
        private void Header_MouseEnter(object sender, MouseEventArgs e)
        {
            showTimer.Stop();
        }
        private void WindowN_MouseLeave(object sender, MouseEventArgs e)
        {
            showTimer.Start();
        }
        private void WindowN_MouseEnter(object sender, MouseEventArgs e)
        {
            // The header is placed while hidden so it does not flash at its old spot. It is placed
            // again once visible, because its ActualWidth feeds the centring and can change when
            // it is shown.
            showTimer.Stop();
            header.Visibility = Visibility.Hidden;
            LocateHeader();
            header.Visibility = Visibility.Visible;
            border.Visibility = Visibility.Visible;
            LocateHeader();
        }
        private void WindowN_LocationChanged(object sender, EventArgs e)
        {
            LocateHeader();
        }
        private void LocateHeader()
        {
            // When the window is closer to the screen top than HeaderHeight, the header goes below
            // the window instead of above it. Otherwise, with Top 500, the header's Top becomes
            // 305.
            if (Top - HeaderHeight < 0)
            {
                header.Top = (Top + grid.ActualHeight - 5) - 200 + HeaderHeight;
            }
            else
            {
                header.Top = Top - 200 + 5;
            }
            // Before the header has been laid out its width can be near zero, so widths under 10
            // fall back to 320. For a 1920-wide window at Left 0 this gives a header Left of 800.
            double width = header.ActualWidth;
            if (width < 10)
            {
                width = 320;
            }
            header.Left = (Left + ActualWidth / 2) - width / 2;
        }
        private void WindowN_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Resizing is off while dragging and is switched back on in
                // DragMoveExtention_DragAndMoveEnded.
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
                dragMove.DragAndMove(this);
            }
        }
        private void DragMoveExtention_DragAndMoveEnded(object sender, EventArgs e)
        {
            this.ResizeMode = System.Windows.ResizeMode.CanResize;
            RelocateWindow();
        }
        private void RelocateWindow()
        {
            // Clamps the window vertically into the work area and snaps it back to the left edge
            // so it stays full width. With a work area 1040 high and a grid 60 high, a Top of 1000
            // becomes 980.
            if (Top < 0d)
                Top = 0d;
            if (Top + grid.ActualHeight > SystemParameters.WorkArea.Height)
            {
                Top = SystemParameters.WorkArea.Height - grid.ActualHeight;
            }
            this.Left = 0;
        }
        private void MoveTimer_Tick(object sender, EventArgs e)
        {
            // While hidden or paused, lastUpdate is cleared, so the first tick after that starts
            // timing afresh.
            if (this.Visibility != System.Windows.Visibility.Visible || bPause)
            {
                lastUpdate = DateTime.MinValue;
                return;
            }
            if (lastUpdate == DateTime.MinValue)
            {
                lastUpdate = DateTime.Now;
                return;
            }
            DateTime now = DateTime.Now;
            // Real elapsed time drives the movement, so speed does not depend on how regularly the
            // 10 ms timer actually fires.
            TimeSpan span = TimeSpan.FromTicks(now.Ticks - lastUpdate.Ticks);
            FrameworkElement lastChild = null;
            bool bAddNew = true;
            DataItem oldItem = null;
            if (!bSystemPause)
            {
                // For the same Speed, the system row moves at half the update row's rate. With
                // Speed 100 and a 10 ms span, system items move 0.5 and update items 1.
                MoveUI(sysCvs, systemUIs, span, 2000);
                if (systemUIs.Count != 0)
                {
                    lastChild = systemUIs[systemUIs.Count - 1];
                    double left = Canvas.GetLeft(lastChild);
                    // Room is measured from the rightmost item's right edge plus the gap. While
                    // that point is at or past the window width, nothing new is fetched.
                    left += lastChild.ActualWidth + TextMargin / 3;
                    if (left >= this.Width)
                        bAddNew = false;
                }
                if (bAddNew)
                {
                    // The held item is rendered and the queue head becomes the new held item.
                    // PopHead runs even if AddUI then drops the rendered item.
                    oldItem = SystemItem;
                    SystemItem = UIControler.Instance.SystemMessages.PopHead();
                    AddUI(sysCvs, systemUIs, oldItem);
                }
            }
            // The system row collapses when empty so it takes up no height.
            sysCvs.Visibility = sysCvs.Children.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            if (!bUpdatePause)
            {
                MoveUI(updateCvs, updateUIs, span, 1000);
                // bAddNew and lastChild are reset because the system block above may have changed
                // them.
                bAddNew = true;
                lastChild = null;
                if (updateUIs.Count != 0)
                {
                    lastChild = updateUIs[updateUIs.Count - 1];
                    double left = Canvas.GetLeft(lastChild);
                    left += lastChild.ActualWidth + this.TextMargin;
                    if (left >= this.Width)
                        bAddNew = false;
                }
                if (bAddNew)
                {
                    oldItem = UpdateItem;
                    UpdateItem = UIControler.Instance.UpdateMessages.GetNextItem(UpdateItem);
                    AddUI(updateCvs, updateUIs, oldItem);
                }
            }
            if (bShowTip)
            {
                // The tip appears on the sixth counted tick after ShowTip, once iDelay has gone
                // from 0 to 5. It is added only if the update row is empty and the tip text is not
                // empty, and bShowTip is cleared either way.
                if (iDelay == 5)
                {
                    bShowTip = false;
                    if (updateCvs.Children.Count == 0 && sTip != "")
                    {
                        // The tip block has no mouse handlers and no DataItem. It scrolls and is
                        // removed like any other update entry.
                        TextBlock tb = new TextBlock();
                        tb.Text = sTip;
                        Canvas.SetTop(tb, 5);
                        Canvas.SetLeft(tb, this.ActualWidth);
                        tb.FontSize = this.CurrentSetting.FontSize;
                        updateCvs.Children.Add(tb);
                        updateUIs.Add(tb);
                    }
                }
                iDelay++;
            }
            // Set only at the end, so the next span covers exactly the time since this moved tick.
            lastUpdate = now;
        }
        private void AddUI(Canvas canvas, List<FrameworkElement> children, DataItem item)
        {
            // A null item is normal here, for example on the first fetch, when the held value was
            // still empty.
            if (item == null)
            {
                return;
            }
            FrameworkElement newUI = BuildUI(item);
            if (newUI != null)
            {
                AddEventHandler(newUI);
                // New items start just past the right edge, outside the visible area.
                Canvas.SetLeft(newUI, this.Width);
                canvas.Children.Add(newUI);
                children.Add(newUI);
            }
            return;
        }
        private void MoveUI(Canvas canvas, List<FrameworkElement> children, TimeSpan ts, double basespeed)
        {
            double left = 0;
            // Removing an element shifts the later ones down, so i steps back to visit the one
            // that moved into its slot. An element goes once its right edge is at or left of zero:
            // left -310 with width 300 gives -10.
            for (int i = 0; i < children.Count; i++)
            {
                left = Canvas.GetLeft(children[i]);
                left -= ts.TotalMilliseconds * (Speed / basespeed);
                if (left + children[i].ActualWidth <= 0)
                {
                    RemoveEventHandler(children[i]);
                    canvas.Children.Remove(children[i]);
                    children.RemoveAt(i);
                    --i;
                }
                else
                {
                    Canvas.SetLeft(children[i], left);
                }
            }
            return;
        }
        private Inline CreateInline()
        {
            Run symbel = new Run();
            symbel.Text = "★";
            // The star is filled with a vertical gradient from top to bottom.
            LinearGradientBrush brush = new LinearGradientBrush(Color.FromRgb(244, 227, 113), Color.FromRgb(250, 170, 0), new Point(0, 0), new Point(0, 1));
            symbel.Foreground = brush;
            return symbel;
        }
        /// <summary>
        /// Makes the text a single line: "a\r\nb\tc" becomes "ab c".
        /// </summary>
        private static string ClearEnter(string s)
        {
            string toReturn = s;
            toReturn = toReturn.Replace("\n", "");
            toReturn = toReturn.Replace("\r", "");
            toReturn = toReturn.Replace("\t", " ");
            return toReturn;
        }
        private static bool IsWebLink(string link)
        {
            // Accepts only absolute http or https URIs. A relative path or a file URI is rejected,
            // so clicking such an item opens nothing.
            Uri uri;
            return Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
        /// <summary>
        /// 创建UI，请在外面关联事件
        /// </summary>
        private FrameworkElement BuildUI(DataItem item)
        {
            TextBlock newUI = new TextBlock();
            // The DataItem is attached first so the mouse handlers can later read the source item
            // back from the block.
            DataItem.SetDataItem(newUI, item);
            try
            {
                if (item == null)
                {
                    return null;
                }
                if (item.IsSystem)
                {
                    SystemMessage systemMessage = item.MetaData as SystemMessage;
                    // System messages already marked Completed, which UI_MouseDown does on a
                    // click, are not shown again.
                    if (systemMessage.ReadState == MoreFoundClass.Data.ReadState.Completed)
                        return null;
                    newUI.Text = systemMessage.Text;
                    newUI.Tag = systemMessage.Href;

                    newUI.FontSize = CurrentSetting.FontSize * 0.5;
                    Canvas.SetTop(newUI, 2);
                }
                else
                {
                    HtmlNodeText ht = item.MetaData as HtmlNodeText;
                    //有些更新内容会被智能代理处理到，以[开头，也会影响查看原始网页
                    //替换一下在显示于界面
                    ht.Text = ClearEnter(ht.Text);
                    // Each match becomes its own Run, and keyword matches take the theme's
                    // KeyWordBrush. The block shows the matched spans in match order. EndIndex is
                    // inclusive, so a match from 3 to 5 takes three characters.
                    TrieMatch[] matches = MainDataClass.MainData.KeywordTrie.MatchAll(ht.Text);
                    foreach (var m in matches)
                    {
                        Run run = new Run();
                        run.Text = ht.Text.Substring(m.StartIndex, m.EndIndex - m.StartIndex + 1);
                        if (m.MatchType == MatchType.Keyword)
                        {
                            run.Foreground = ThemeProvider.CurrentTheme.KeyWordBrush;
                        }
                        newUI.Inlines.Add(run);
                    }
                    if (matches.Length == 0)
                    {
                        newUI.Text = ht.Text;
                    }
                    
                    Canvas.SetTop(newUI, 5);
                    newUI.FontSize = this.CurrentSetting.FontSize;
                    if (item.NeedPrefix)
                    {
                        // The star Run goes before the first inline, ahead of all matched text.
                        newUI.Inlines.InsertBefore(newUI.Inlines.FirstInline, CreateInline());
                    }
                    newUI.Tag = ht.Href;
                }
                //消除UpdateMessages报警标记
                if (!item.IsSystem)
                {
                    // Only update items go to AddToRead when shown; system items skip this.
                    UIControler.Instance.UpdateMessages.AddToRead(item);
                }

                if (newUI.Tag != null)
                {
                    newUI.Cursor = Cursors.Hand;
                }
                item.LastRead = DateTime.Now;
            }
            catch (System.Exception ex)
            {
                // On failure the item is logged and not shown. The queue has already moved past
                // it.
                LoggerMgr.Instance.WriteLine("创建UI失败,原因:" + ex.ToString());
                return null;
            }

            return newUI;
        }
        private void AddEventHandler(FrameworkElement newUI)
        {
            newUI.MouseEnter += new MouseEventHandler(UI_MouseEnter);
            newUI.MouseLeave += new MouseEventHandler(UI_MouseLeave);
            newUI.MouseDown += new MouseButtonEventHandler(UI_MouseDown);
        }
        /// <summary>
        /// Unsubscribing with new delegates works because delegates for the same method on the same
        /// instance compare equal. Removing a handler that was never added, as for the tip block,
        /// does nothing.
        /// </summary>
        private void RemoveEventHandler(FrameworkElement ui )
        {
            ui.MouseEnter -= new MouseEventHandler(UI_MouseEnter);
            ui.MouseLeave -= new MouseEventHandler(UI_MouseLeave);
            ui.MouseDown -= new MouseButtonEventHandler(UI_MouseDown);
        }
        private void UI_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
                return;
            if (textBlock.Tag != null && textBlock.Tag.ToString() != "" && IsWebLink(textBlock.Tag.ToString()))
            {
                try
                {
                    System.Diagnostics.Process.Start(textBlock.Tag.ToString());
                    //默认情况下，浏览器会打开两个窗体，一个是哪里跳转过来的旧窗体，另一个是现在的新窗口。
                    //source窗体会激活混乱。
                    //workaround：取消该事件，将事件冒泡交由上一层处理，跳转太开的窗体将是旧窗体
                    DataItem dataItem = DataItem.GetDataItem(textBlock);
                    if (!dataItem.IsSystem)
                    {
                        // Update items are dropped from the alert list by title and link. System
                        // messages are marked Completed, so BuildUI skips them from then on.
                        UIControler.Instance.UpdateMessages.RemoveLink(dataItem.Title, dataItem.Link);
                    }
                    else
                    {
                        SystemMessage message = (dataItem.MetaData as SystemMessage);
                        message.ReadState = MoreFoundClass.Data.ReadState.Completed;
                    }
                    // Marking the event handled also keeps the click from bubbling to
                    // WindowN_MouseDown, so a link click never starts a window drag. A click on a
                    // block without a link still does.
                    e.Handled = true;
                }
                catch (System.Exception ex)
                {
                    LoggerMgr.Instance.WriteLine("跳向链接失败,原因:" + ex.ToString());
                }
            }
        }
        private void UI_MouseLeave(object sender, MouseEventArgs e)
        {
            // The row's pause flag is cleared for the row this item belongs to, and the highlight
            // and tip are removed.
            DataItem item = DataItem.GetDataItem(e.OriginalSource as DependencyObject);
            TextBlock textBlock = e.OriginalSource as TextBlock;
            textBlock.Background = null;
            tipCvs.Children.Clear();
            if (item.IsSystem)
            {
                bSystemPause = false;
                return;
            }
            bUpdatePause = false;
        }
        private void UI_MouseEnter(object sender, MouseEventArgs e)
        {
            DataItem item = DataItem.GetDataItem(e.OriginalSource as DependencyObject);
            TextBlock textBlock = e.OriginalSource as TextBlock;
            // An alpha-1 brush is practically invisible but, unlike a null background, makes the
            // whole rectangle of the block hit-testable, so the pointer does not leave it between
            // glyphs.
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            textBlock.Background = brush;
            textBlock.Clip = new RectangleGeometry(new Rect(0, 0, textBlock.ActualWidth, textBlock.ActualHeight));
            textBlock.ClipToBounds = true;

            if (item.IsSystem)
            {
                bSystemPause = true;
                return;
            }
            TextBlock tipTb = new TextBlock();
            // The tip shows the title of the source HttpPage, labelled as a keyword for keyword
            // pages, at the pointer's X position when it entered.
            HttpPage sourceHttpPage = (item.MetaData as HtmlNodeText).Tag as HttpPage;
            if (sourceHttpPage.IsKeyword)
            {
                tipTb.Text = "关键字:" + sourceHttpPage.Title;
            }
            else
            {
                tipTb.Text = sourceHttpPage.Title;
            }
            tipTb.FontSize = 16;
            tipTb.Foreground = ThemeProvider.CurrentTheme.TipBrush;
            tipTb.FontFamily = new FontFamily("宋体");
            tipTb.FontStyle = FontStyles.Italic;
            Canvas.SetLeft(tipTb, Mouse.GetPosition(this).X);
            tipCvs.Children.Add(tipTb);
            // Hovering an update item freezes the update row only, until UI_MouseLeave.
            bUpdatePause = true;
        }
        /// <summary>
        /// 此事件不会被处理，算法保证段落之间没有链接
        /// </summary>
        private void Inline_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Inline run = e.OriginalSource as Inline;
            if (run != null)
            {
                TextBlock parent = run.Parent as TextBlock;

                if (run.Tag != null && run.Tag.ToString() != "" && IsWebLink(run.Tag.ToString()))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(run.Tag.ToString());
                        //移除报警标记
                        DataItem dataItem = DataItem.GetDataItem(parent);
                        UIControler.Instance.UpdateMessages.RemoveLink(dataItem.Title,
                            dataItem.Link);

                        //默认情况下，浏览器会打开两个窗体，一个是哪里跳转过来的旧窗体，另一个是现在的新窗口。
                        //source窗体会激活混乱。
                        //workaround：取消该事件，将事件冒泡交由上一层处理，跳转太开的窗体将是旧窗体
                        e.Handled = true;
                    }
                    catch (System.Exception ex)
                    {
                        LoggerMgr.Instance.WriteLine("跳向链接失败,原因:" + ex.ToString());
                    }
                }
            }
        }
        #endregion
        #region IMovableText 成员

        #region 属性

        #endregion
        #region 方法

        public void Start()
        {
            // Calling Start while running only lifts a pause and changes nothing else. From a
            // stopped state it clears both rows, reapplies settings and starts the timer.
            if (isRunning)
            {
                if (bPause)
                {
                    bPause = false;
                    return;
                }
            }
            else
            {
                isRunning = true;
                bPause = false;
                InitMovableText();
                moveTimer.Start();
            }
        }
        public void Stop()
        {
            // Both rows stay on screen until the next Start clears them. Pause, by contrast, keeps
            // isRunning set.
            isRunning = false;
            moveTimer.Stop();
        }
        public void Show(bool bShow)
        {
            this.Visibility = bShow ? Visibility.Visible : System.Windows.Visibility.Collapsed;
            if (!bShow)
            {
                // Hiding the window also hides the header, which is its own window.
                header.Visibility = Visibility.Collapsed;
            }
        }
        public void Pause()
        {
            // The timer keeps running and each tick returns early, clearing lastUpdate while
            // paused.
            bPause = true;
        }
        public void ShutDown()
        {
            Close();
        }
        public void ShowTip(string tip)
        {
            // A second call resets iDelay and so restarts the count.
            bShowTip = true;
            sTip = tip;
            iDelay = 0;
        }
        public void Prev()
        {
            if (!isRunning) return;
            System.Windows.FrameworkElement firstChild = null;
            if (updateUIs.Count != 0)
            {
                firstChild = updateUIs[0];
            }
            // GetPrevItem gets the leftmost update block, or null if the row is empty, and its
            // result becomes the held item. The row is then cleared, so on the next tick it passes
            // the room check and that item is shown first.
            UpdateItem = UIControler.Instance.UpdateMessages.GetPrevItem(firstChild);
            updateCvs.Children.Clear();
            updateUIs.Clear();
        }
        public void Update()
        {
            // The first call copies the config and redraws fully. Later calls compare against the
            // config and redraw only what changed.
            if (CurrentSetting == null)
            {
                CurrentSetting = new TextProperty();
                SubTitleConfig.Instance.NormalMode.ClonePropertiesTo(CurrentSetting);
                UpdateAll();
            }
            else
            {
                TextProperty property = SubTitleConfig.Instance.NormalMode;
                // When nothing changed, the method returns before header.UpdateCheck.
                if (CurrentSetting.Equals(property))
                    return;
                // With the same font and size the layout is unaffected, so only colours and
                // opacity are reapplied.
                if (CurrentSetting.Font == property.Font &&
                    CurrentSetting.FontSize == property.FontSize)
                {
                    //不影响文字内容的更新
                    property.ClonePropertiesTo(CurrentSetting);
                    UpdateColor();
                }
                else
                {
                    property.ClonePropertiesTo(CurrentSetting);
                    UpdateAll();
                }
            }
            header.UpdateCheck();
        }
        private void UpdateColor()
        {
            Theme currentTheme = ThemeProvider.CurrentTheme;
            // Foreground is set as the inherited TextBlock.ForegroundProperty on each canvas.
            // Blocks without their own foreground take the row colour, while keyword Runs keep
            // KeyWordBrush.
            sysCvs.SetValue(TextBlock.ForegroundProperty, currentTheme.SystemBrush);
            sysCvs.SetValue(Control.BackgroundProperty, null);
            updateCvs.SetValue(TextBlock.ForegroundProperty, currentTheme.UpdateBrush);
            updateCvs.SetValue(Control.BackgroundProperty, null);
            this.Opacity = this.CurrentSetting.Alpha;
        }
        private void UpdateAll()
        {
            UpdateColor();
            // Row heights follow the font size: FontSize 30 gives 19 for the system row and 40 for
            // the update row.
            sysCvs.Height = CurrentSetting.FontSize * 0.5 + 4;
            sysCvs.SetValue(TextBlock.FontFamilyProperty, new FontFamily(CurrentSetting.Font));
            updateCvs.Height = CurrentSetting.FontSize + 10;
            updateCvs.SetValue(TextBlock.FontFamilyProperty, new FontFamily(CurrentSetting.Font));

            // Blocks are rebuilt only while running; when stopped, the next Start clears the rows
            // anyway.
            if (isRunning)
            {
                OnFontSizeChanged();
            }
        }
        private void OnFontSizeChanged()
        {
            // Invokes the header's play button handler directly, with no sender or event data.
            header.btPlay_Click(null, null);

            // Only the last system block and the first update block survive a font change. Each
            // restarts at the right edge with the new size, and the rest are dropped.
            if (sysCvs.Children.Count != 0)
            {
                TextBlock kept = sysCvs.Children[sysCvs.Children.Count - 1] as TextBlock;
                sysCvs.Children.Clear();
                systemUIs.Clear();
                Canvas.SetLeft(kept, this.ActualWidth);
                kept.FontSize = CurrentSetting.FontSize * 0.5;
                sysCvs.Children.Add(kept);
                systemUIs.Add(kept);   
            }
            if (updateCvs.Children.Count != 0)
            {
                TextBlock kept = updateCvs.Children[0] as TextBlock;
                //改变inline颜色
                foreach (Inline inline in kept.Inlines)
                {
                    // Runs tagged "KEYWORDS" are recoloured to the current theme's keyword brush.
                    if (inline.Tag != null && inline.Tag.ToString() == "KEYWORDS")
                    {
                        inline.Foreground = ThemeProvider.CurrentTheme.KeyWordBrush;
                    }
                }
                updateCvs.Children.Clear();
                updateUIs.Clear();
                kept.FontSize = this.CurrentSetting.FontSize;
                Canvas.SetLeft(kept, this.ActualWidth);
                updateCvs.Children.Add(kept);
                updateUIs.Add(kept);
            }
        }

        #endregion

        #endregion
    }
}
