/*
 * Shows text entries that scroll from right to left across a borderless strip window, with a
 * header window that appears while the mouse is over the strip. A 10 ms timer moves each entry by
 * the real time elapsed since the last tick and drops entries that have left the canvas on the
 * left. It adds the next item whenever the last entry's right edge plus a gap has come inside the
 * window, taking system messages first and update messages otherwise. Hovering an entry stops the
 * scrolling, and clicking it opens its http or https link. Window position, size and font size are
 * read from and written back to the SmallMode configuration, and a message hook adds resize edges
 * on the left, right and bottom.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using MoreFoundClass.Data;
using MoreFoundClass;
using MoreFoundClass.Analyst;
namespace GalvoLio.SubTitle
{
    /// <summary>
    /// windows.xaml 的交互逻辑
    /// </summary>
    public partial class WindowS : Window, IMovableText
    {
        /// <summary>
        /// Period of the scrolling timer; MoveUI scales movement by measured elapsed time, so the
        /// distance per second does not depend on this value.
        /// </summary>
        private static readonly int milliInterval = 10;
        private const int WM_NCHITTEST = 0x84;
        /// <summary>
        /// Win32 hit-test codes; WndProc returns only HTLEFT, HTRIGHT and HTBOTTOM of these.
        /// </summary>
        public enum HitTest
        {
            HTERROR = (-2),
            HTTRANSPARENT = (-1),
            HTNOWHERE = 0,
            HTCLIENT = 1,
            HTCAPTION = 2,
            HTSYSMENU = 3,
            HTGROWBOX = 4,
            HTSIZE = HTGROWBOX,
            HTMENU = 5,
            HTHSCROLL = 6,
            HTVSCROLL = 7,
            HTMINBUTTON = 8,
            HTMAXBUTTON = 9,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17,
            HTBORDER = 18,
            HTREDUCE = HTMINBUTTON,
            HTZOOM = HTMAXBUTTON,
            HTSIZEFIRST = HTLEFT,
            HTSIZELAST = HTBOTTOMRIGHT,
            HTOBJECT = 19,
            HTCLOSE = 20,
            HTHELP = 21,
        }

        /// <summary>
        /// InitializeComponent runs first so allCvs and border exist, and the header is built
        /// before InitEvents subscribes to its mouse events. Update creates CurrentSetting, which
        /// the font, speed and margin code reads. Any exception is logged and swallowed, so a
        /// failure leaves the window only partly set up.
        /// </summary>
        public WindowS()
        {
            try
            {
                this.InitializeComponent();
                header = new HeaderS(this);
                InitPosition();
                InitEvents();
                InitTimer();
                this.Update();
                this.allCvs.Height = SubTitleConfig.Instance.SmallMode.FontSize;

            }
            catch(Exception e)
            {
                MFLogWriter.Instance.WriteLog(e);
            }
           
        }

        /// <summary>
        /// Stops both timers and saves the current bounds into SmallMode, which InitPosition reads
        /// back when the next window is created.
        /// </summary>
        void WindowS_Closed(object sender, EventArgs e)
        {
            moveTimer.Stop();
            showTimer.Stop();
            SubTitleConfig.Instance.SmallMode.Left = this.Left;
            SubTitleConfig.Instance.SmallMode.Top = this.Top;
            SubTitleConfig.Instance.SmallMode.Width = this.Width;
            SubTitleConfig.Instance.SmallMode.Height = this.Height;
        }
        
        /// <summary>
        /// Reads the "stHeight" resource as a double; FindResource throws if the key cannot be
        /// found.
        /// </summary>
        private double HeaderHeight
        {
            get
            {
                double height = (double)this.FindResource("stHeight");
                return height;
            }
        }

        /// <summary>
        /// Restores the saved bounds, then clamps them into the work area. Event handlers are not
        /// attached yet, so these assignments do not move the header.
        /// </summary>
        void InitPosition()
        {
            this.Left = SubTitleConfig.Instance.SmallMode.Left;
            this.Top = SubTitleConfig.Instance.SmallMode.Top;
            this.Width = SubTitleConfig.Instance.SmallMode.Width;
            this.Height = SubTitleConfig.Instance.SmallMode.Height;
            RelocateWindow();
        }

        /// <summary>
        /// The show timer fires once, one second after the mouse leaves the strip or the header,
        /// and hides the header.
        /// </summary>
        void InitTimer()
        {
            showTimer = new DispatcherTimer();
            showTimer.Interval = TimeSpan.FromSeconds(1);
            showTimer.Tick += new EventHandler(ShowTimer_Tick);

            moveTimer = new DispatcherTimer();
            moveTimer.Interval = TimeSpan.FromMilliseconds(milliInterval);
            moveTimer.Tick += new EventHandler(MoveTimer_Tick);
        }

        void InitEvents()
        {
            this.MouseEnter += new MouseEventHandler(WindowS_MouseEnter);
            this.MouseLeave += new MouseEventHandler(WindowS_MouseLeave);

            this.MouseDown += new MouseButtonEventHandler(WindowS_MouseDown);

            this.SizeChanged += new SizeChangedEventHandler(WindowS_SizeChanged);
            this.LocationChanged += new EventHandler(WindowS_LocationChanged);

            this.Closed += new EventHandler(WindowS_Closed);

            // Entering the header stops the hide timer, so the mouse can move from the strip to
            // the header without the header disappearing.
            header.MouseEnter += new MouseEventHandler(Header_MouseEnter);
            header.MouseLeave += new MouseEventHandler(Header_MouseLeave);

            // While the drag runs, WindowS_MouseDown turns off resizing; the ended event turns it
            // back on and clamps the window.
            dragMove = new DragMoveExtention();
            dragMove.DragAndMoveEnded += new EventHandler(DragMoveExtention_DragAndMoveEnded);
        }

        /// <summary>
        /// Empties both the canvas and allUIs, which must always hold the same scrolling entries.
        /// </summary>
        void InitMovableText()
        {
            allCvs.Children.Clear();
            allUIs.Clear();
        }

        /// <summary>
        /// Stops itself so the header is hidden only once per mouse leave.
        /// </summary>
        void ShowTimer_Tick(object sender, EventArgs e)
        {
            showTimer.Stop();
            header.Visibility = Visibility.Collapsed;
        }

        void Header_MouseLeave(object sender, MouseEventArgs e)
        {
            showTimer.Start();
        }

        void Header_MouseEnter(object sender, MouseEventArgs e)
        {
            showTimer.Stop();
        }

        void WindowS_MouseLeave(object sender, MouseEventArgs e)
        {
            showTimer.Start();
        }

        /// <summary>
        /// Shows the header and moves it next to the strip's current position.
        /// </summary>
        void WindowS_MouseEnter(object sender, MouseEventArgs e)
        {
            showTimer.Stop();
            header.Visibility = Visibility.Visible;
            LocateHeader();
        }

        void WindowS_LocationChanged(object sender, EventArgs e)
        {
            LocateHeader();
        }

        /// <summary>
        /// When there is less than HeaderHeight above the strip, the header moves down by
        /// ActualHeight plus HeaderHeight minus 5. Otherwise it uses Top - 195; for example Top 400
        /// gives header.Top 205.
        /// </summary>
        void LocateHeader()
        {
            if (this.Top - HeaderHeight < 0)
            {
                header.Top = this.Top + this.ActualHeight - 5 - 200 + HeaderHeight;
            }
            else
            {
                header.Top = this.Top - 200 + 5;
            }

            // Before the header has been laid out its ActualWidth is near 0, so 225 is used to
            // center it.
            double headerWidth = header.ActualWidth;
            if (headerWidth < 10)
            {
                headerWidth = 225;
            }
            // Centers the header on the strip; for a strip at Left 100 and width 800 with header
            // width 225, header.Left is 387.5.
            header.Left = this.Left + this.ActualWidth / 2 - headerWidth / 2;
        }

        /// <summary>
        /// Width and height changes are handled in separate branches, so when both change in one
        /// event only the width branch runs.
        /// </summary>
        void WindowS_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            LocateHeader();
            // Clips the canvas to a band inset 5 on the left and 15 on the right, so entries are
            // hidden while they enter and leave.
            allCvs.Clip = new RectangleGeometry(new Rect(5, 0, this.ActualWidth - 20, this.ActualHeight));
            if (e.WidthChanged)
            {
                RelocateUI(e.PreviousSize.Width, e.NewSize.Width);
            }
            else if (e.HeightChanged)
            {
                // The strip's height sets the font size; for example a height of 50 gives font
                // size 32, which is also saved to the configuration.
                SubTitleConfig.Instance.SmallMode.FontSize = (int)(this.ActualHeight - 18);
                CurrentSetting.FontSize = SubTitleConfig.Instance.SmallMode.FontSize;
                allCvs.Height = this.ActualHeight - 18;
                OnFontSizeChanged();
            }

        }

        /// <summary>
        /// Sums each glyph's advance width, given in em units, times the font size; a 0.5 em glyph
        /// at font size 20 adds 10. A character with no glyph leaves glyphIndex at 0, so the
        /// advance of glyph 0 is used. The method returns 0 when the font has no glyph typeface.
        /// </summary>
        private double GetStringWidth(string s)
        {
            Typeface t = new Typeface(CurrentSetting.Font);
            GlyphTypeface glyphTypeface;
            t.TryGetGlyphTypeface(out glyphTypeface);

            if (glyphTypeface != null)
            {
                double totalWidth = 0;

                foreach (char c in s)
                {
                    ushort glyphIndex;
                    glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out glyphIndex);

                    totalWidth += glyphTypeface.AdvanceWidths[glyphIndex] * CurrentSetting.FontSize;

                }

                return totalWidth;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Applies the new font size to every entry and sets each entry's left to the previous
        /// entry's left plus its measured text width plus TextMargin, so gaps stay consistent.
        /// Every child is cast to TextBlock.
        /// </summary>
        void OnFontSizeChanged()
        {
            if (allCvs.Children.Count > 0)
            {
                int i = 0;
                List<TextBlock> entries = new List<TextBlock>();
                // Stops one short of the end so tb2 always exists; the last entry's font size is
                // set after the loop.
                for (i = 0; i < allCvs.Children.Count - 1; i++)
                {
                    entries.Add(allCvs.Children[i] as TextBlock);
                    TextBlock tb1 = allCvs.Children[i] as TextBlock;
                    TextBlock tb2 = allCvs.Children[i + 1] as TextBlock;
                    tb1.FontSize = CurrentSetting.FontSize;
                    this.InvalidateArrange();
                    Canvas.SetLeft(tb2, Canvas.GetLeft(tb1) + this.GetStringWidth(tb1.Text) + TextMargin);
                }
                (allCvs.Children[i] as TextBlock).FontSize = CurrentSetting.FontSize;
                // The children are removed and added again in the same order once their positions
                // are set.
                entries.Add(allCvs.Children[i] as TextBlock);
                allCvs.Children.Clear();
                for (i = 0; i < entries.Count; i++)
                {
                    allCvs.Children.Add(entries[i]);
                }

            }
        }

        /// <summary>
        /// The hook can only be attached once the window has an HwndSource, which exists from this
        /// point on.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {
                hwndSource.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// Supplies resize edges for this borderless window: a cursor within bThickness of the
        /// left, right or bottom edge returns the matching hit-test code. Any other position
        /// returns zero without setting handled, so the default processing answers.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_NCHITTEST)
            {
                // WM_NCHITTEST packs the cursor's screen position into lParam, X in the low 16
                // bits and Y in the high 16 bits, each signed, so a monitor left of or above the
                // primary one gives negative values.
                mousePoint.X = (short)(lParam.ToInt64() & 0xFFFF);
                mousePoint.Y = (short)((lParam.ToInt64() >> 16) & 0xFFFF);

                // The left check runs first, so on a window at most 8 units wide the left edge
                // wins over the right.
                if (mousePoint.X - this.Left <= bThickness)
                {
                    handled = true;
                    return new IntPtr((int)HitTest.HTLEFT);
                }
                if (this.ActualWidth + this.Left - mousePoint.X <= bThickness)
                {
                    handled = true;
                    return new IntPtr((int)HitTest.HTRIGHT);
                }

                if (this.ActualHeight + this.Top - mousePoint.Y <= bThickness)
                {
                    handled = true;
                    return new IntPtr((int)HitTest.HTBOTTOM);
                }
                return IntPtr.Zero;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Resizing is switched off during the drag so a press near an edge moves the window
        /// instead of resizing it.
        /// </summary>
        void WindowS_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {

                this.ResizeMode = ResizeMode.NoResize;


                dragMove.DragAndMove(this);
            }
        }

        /// <summary>
        /// Turns resizing back on and pulls the window back into the work area if it was dropped
        /// partly off screen.
        /// </summary>
        void DragMoveExtention_DragAndMoveEnded(object sender, EventArgs e)
        {
            this.ResizeMode = ResizeMode.CanResize;
            RelocateWindow();
        }

        /// <summary>
        /// Keeps the window inside the work area. For example, with a work area 1040 high, a
        /// 50-high window at Top 1020 moves to Top 990. If the window is taller than the work area,
        /// the bottom rule runs after the top rule and leaves Top negative.
        /// </summary>
        void RelocateWindow()
        {
            if (this.Top < 0)
            {
                this.Top = 0;
            }
            if (this.Top + this.ActualHeight > SystemParameters.WorkArea.Height)
            {
                this.Top = SystemParameters.WorkArea.Height - this.ActualHeight;
            }
            if (this.Width > SystemParameters.WorkArea.Width)
            {
                this.Width = SystemParameters.WorkArea.Width;
            }
            if (this.Left < 0)
            {
                this.Left = 0;
            }
            if (this.Left + this.ActualWidth > SystemParameters.WorkArea.Width)
            {
                this.Left = SystemParameters.WorkArea.Width - this.ActualWidth;
            }
        }

        void MoveTimer_Tick(object sender, EventArgs e)
        {
            // While collapsed or paused, the tick only clears lastUpdate, so the first tick after
            // that starts timing afresh. The tip countdown does not advance either.
            if (this.Visibility == System.Windows.Visibility.Collapsed || bPause)
            {
                lastUpdate = DateTime.MinValue;
                return;
            }
            // Movement uses the wall-clock time between ticks, so a late tick moves the entries
            // further rather than slowing the scroll.
            DateTime now = DateTime.Now;
            if (lastUpdate == DateTime.MinValue)
            {
                lastUpdate = now;
                return;
            }

            bool needAdd = true;
            TimeSpan ts = TimeSpan.FromTicks(now.Ticks - lastUpdate.Ticks);
            // While an entry is hovered, entries neither move nor get added, but lastUpdate still
            // advances, so there is no jump when the mouse leaves.
            if (!bAllPause)
            {
                MoveUI(allCvs, allUIs, ts, 1000);
            }

            FrameworkElement tail;
            DataItem currentItem = null;
            if (!bAllPause)
            {
                // A new entry is added only once the last entry's right edge plus TextMargin is
                // left of the window's right edge, which keeps one gap between entries.
                if (allUIs.Count > 0)
                {
                    tail = allUIs[allUIs.Count - 1];

                    double right = Canvas.GetLeft(tail);
                    right = right + tail.ActualWidth + TextMargin;
                    if (right >= this.ActualWidth)
                    {
                        needAdd = false;
                    }
                }

                if (needAdd)
                {
                    // SystemItem holds one system message taken in advance. Each add shows the
                    // held message and takes the next; if none was held, one more is taken so the
                    // first message shows straight away.
                    currentItem = SystemItem;
                    SystemItem = UIControler.Instance.SystemMessages.PopHead();
                    if (currentItem == null)
                    {
                        currentItem = SystemItem;
                        SystemItem = UIControler.Instance.SystemMessages.PopHead();
                    }
                    // Update messages are shown only when no system message is waiting, and
                    // UpdateItem then moves on to the item that follows it.
                    if (currentItem == null)
                    {
                        currentItem = UpdateItem;
                        UpdateItem = UIControler.Instance.UpdateMessages.GetNextItem(UpdateItem);
                    }
                    AddUI(allCvs, allUIs, currentItem);
                }
            }

            // ShowTip resets iDelay to 0, and the check runs before the increment, so the tip
            // appears on the sixth tick that reaches this point, about 60 ms later. It appears
            // only if the canvas is empty and the tip text is not empty.
            if (bShowTip)
            {
                if (iDelay == 5)
                {
                    bShowTip = false;
                    if (allCvs.Children.Count == 0 && sTip != "")
                    {
                        TextBlock newUI = new TextBlock();
                        newUI.Text = sTip;
                        Canvas.SetTop(newUI, 4);
                        // Like other entries, the tip starts just past the right edge, and it
                        // scrolls because it is added to allUIs.
                        Canvas.SetLeft(newUI, this.ActualWidth);
                        newUI.FontSize = CurrentSetting.FontSize;
                        allCvs.Children.Add(newUI);
                        allUIs.Add(newUI);
                    }
                }
                iDelay++;
            }
            // Hidden means nothing is left to show while ticks go on. Collapsed, set by
            // Show(false), makes the ticks return early, so this line never overrides it.
            this.Visibility = allUIs.Count == 0 ? Visibility.Hidden : Visibility.Visible;
            lastUpdate = now;
        }

        /// <summary>
        /// Null items and items for which BuildUI returns null add nothing. Entries start at the
        /// window's right edge, outside the clipped area.
        /// </summary>
        private void AddUI(Canvas canvas, List<FrameworkElement> children, DataItem item)
        {
            if (item == null)
            {
                return;
            }
            FrameworkElement newUI = BuildUI(item);
            if (newUI != null)
            {
                AddEventHandler(newUI);
                Canvas.SetLeft(newUI, this.ActualWidth);
                canvas.Children.Add(newUI);
                children.Add(newUI);
            }

        }

        /// <summary>
        /// The loop runs over the list, and each entry is removed from both the canvas and the list
        /// once its right edge reaches 0. Entries still partly visible are only moved.
        /// </summary>
        private void MoveUI(Canvas canvas, List<FrameworkElement> children, TimeSpan ts, double basespeed)
        {
            double pos = 0;
            for (int i = 0; i < children.Count; i++)
            {

                pos = Canvas.GetLeft(children[i]);
                // Each entry moves left by the elapsed milliseconds times Speed/basespeed. For
                // example, Speed 100 and basespeed 1000 over a 10 ms tick move an entry 1 unit.
                pos -= ts.TotalMilliseconds * (Speed / basespeed);
                if (pos + children[i].ActualWidth <= 0)
                {
                    RemoveEventHandler(children[i]);
                    canvas.Children.Remove(children[i]);
                    children.RemoveAt(i);
                    // Steps back after RemoveAt so the entry that moved into this index is not
                    // skipped.
                    i--;
                }
                else
                {
                    Canvas.SetLeft(children[i], pos);
                }

            }
        }

        /// <summary>
        /// Builds the star marker run that BuildUI puts before the text of items that need a
        /// prefix.
        /// </summary>
        private Inline CreateInline()
        {
            Run run = new Run() { Text = "★" };

            return run;
        }

        /// <summary>
        /// Removes line breaks and turns tabs into spaces so the entry stays on one line;
        /// "a\r\nb\tc" becomes "ab c".
        /// </summary>
        private static string ClearEnter(string s)
        {
            string retValue = s;
            retValue = retValue.Replace("\n", "");
            retValue = retValue.Replace("\r", "");
            retValue = retValue.Replace("\t", " ");
            return retValue;
        }
        /// <summary>
        /// Builds the TextBlock for one item and records the item on it, so the click and hover
        /// handlers can find it. Tag holds the link that UI_MouseDown opens. Any exception is
        /// logged and null is returned, so AddUI adds nothing.
        /// </summary>
        private FrameworkElement BuildUI(DataItem item)
        {

            TextBlock retValue = new TextBlock();
            DataItem.SetDataItem(retValue, item);
            try
            {
                if (item == null)
                {
                    return null;
                }
                if (item.IsSystem)
                {
                    SystemMessage sm = item.MetaData as SystemMessage;
                    // A system message whose ReadState is Unread is never built. UI_MouseDown sets
                    // Unread after a click, which keeps that message off the strip from then on.
                    if (sm.ReadState == ReadState.Unread)
                    {
                        return null;
                    }
                    // System messages get a fixed label before their text and take their link from
                    // Href.
                    retValue.Text = "[系统消息]" + sm.Text;
                    retValue.ToolTip = "网络魔方";
                    retValue.Tag = sm.Href;
                }
                else
                {
                    HtmlNodeText node = item.MetaData as HtmlNodeText;
                    HttpPage page = node.Tag as HttpPage;
                    // The cleaned text is written back into the node, so the stored text changes
                    // too, not only the displayed copy.
                    node.Text = ClearEnter(node.Text);
                   
                    // Each match becomes a run covering StartIndex to EndIndex inclusive, so
                    // StartIndex 2 and EndIndex 5 give 4 characters. Matches of type Keyword use
                    // the theme's keyword brush.
                    var matches=MainDataClass.MainData.KeywordTrie.MatchAll(node.Text);

                    foreach (var match in matches)
                    {
                        Run run = new Run();
                        run.Text = node.Text.Substring(match.StartIndex, match.EndIndex - match.StartIndex + 1);
                        if (match.MatchType ==  MatchType.Keyword)
                        {
                            run.Foreground = ThemeProvider.CurrentTheme.KeyWordBrush;
                        }
                        retValue.Inlines.Add(run);
                    }
                    // With no matches the whole text is set as plain text.
                    if (matches.Length == 0)
                    {
                        retValue.Text = node.Text;
                    }

                    // The prefix is inserted before FirstInline, which is either the first match
                    // run or the run created by setting Text.
                    if (item.NeedPrefix)
                    {
                        retValue.Inlines.InsertBefore(retValue.Inlines.FirstInline, CreateInline());
                    }
                    // Items from a keyword page get a tooltip with a keyword label before the page
                    // title.
                    if (page.IsKeyword)
                    {
                        retValue.ToolTip = "关键字:" + page.Title;
                    }
                    else
                    {
                        retValue.ToolTip = page.Title;
                    }
                    retValue.Tag = node.Href;
                }

                retValue.VerticalAlignment = VerticalAlignment.Center;
                retValue.FontSize = CurrentSetting.FontSize;
                // Only entries that have a link get the hand cursor.
                if (retValue.Tag != null)
                {
                    retValue.Cursor = Cursors.Hand;
                }
                // Stamps the display time; update items are also reported to UpdateMessages as
                // read.
                item.LastRead = DateTime.Now;

                if (!item.IsSystem)
                {
                    UIControler.Instance.UpdateMessages.AddToRead(item);
                }

                return retValue;
            }
            catch (Exception e)
            {
                LoggerMgr.Instance.WriteLine(String.Format("创建UI失败,原因:{0}", e.ToString()));
                return null;

            }
        }

        /// <summary>
        /// RemoveEventHandler detaches the same three handlers when MoveUI drops an entry.
        /// </summary>
        private void AddEventHandler(FrameworkElement newUI)
        {
            newUI.MouseEnter += new MouseEventHandler(UI_MouseEnter);
            newUI.MouseLeave += new MouseEventHandler(UI_MouseLeave);
            newUI.MouseDown += new MouseButtonEventHandler(UI_MouseDown);
        }

        private void RemoveEventHandler(FrameworkElement ui)
        {
            ui.MouseEnter -= new MouseEventHandler(UI_MouseEnter);
            ui.MouseLeave -= new MouseEventHandler(UI_MouseLeave);
            ui.MouseDown -= new MouseButtonEventHandler(UI_MouseDown);

        }

        /// <summary>
        /// Opens the entry's link only if it is an absolute http or https URI; other links are
        /// logged and ignored. Setting Handled stops the press from reaching WindowS_MouseDown, so
        /// a click on a link does not start a drag. A rejected or failed link leaves the event
        /// unhandled, so the window's drag handler still runs.
        /// </summary>
        private void UI_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            if (textBlock.Tag != null && textBlock.Tag.ToString() != "")
            {
                if (!IsWebLink(textBlock.Tag.ToString()))
                {
                    LoggerMgr.Instance.WriteLine(String.Format("跳向链接失败,原因:{0}", textBlock.Tag.ToString()));
                    return;
                }
                try
                {
                    Process.Start(textBlock.Tag.ToString());
                    DataItem dataItem = DataItem.GetDataItem(textBlock);
                    // After a successful open, an update item's link is removed from
                    // UpdateMessages, while a system message has its ReadState changed.
                    if (!dataItem.IsSystem)
                    {
                        UIControler.Instance.UpdateMessages.RemoveLink(dataItem.Title, dataItem.Link);
                    }
                    else
                    {
                        SystemMessage sm = dataItem.MetaData as SystemMessage;
                        sm.ReadState = MoreFoundClass.Data.ReadState.Unread;
                    }
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    LoggerMgr.Instance.WriteLine(String.Format("跳向链接失败,原因:{0}", ex.ToString()));
                }
            }
        }

        private void UI_MouseLeave(object sender, MouseEventArgs e)
        {
            DataItem item = DataItem.GetDataItem(e.OriginalSource as DependencyObject);
            TextBlock tb = e.OriginalSource as TextBlock;
            tb.Background = null;
            bAllPause = false;
        }

        /// <summary>
        /// Setting the brush with alpha 1 makes the whole block hit-testable, including the gaps
        /// between glyphs, so the pause does not flicker while the mouse moves across it. The leave
        /// handler clears it again.
        /// </summary>
        private void UI_MouseEnter(object sender, MouseEventArgs e)
        {
            DataItem item = DataItem.GetDataItem(e.OriginalSource as DependencyObject);
            TextBlock tb = e.OriginalSource as TextBlock;
            tb.Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            tb.Clip = new RectangleGeometry(new Rect(0, 0, tb.ActualWidth, tb.ActualHeight));
            tb.ClipToBounds = true;
            // Stops all scrolling and adding until the mouse leaves this entry.
            bAllPause = true;
        }

        /// <summary>
        /// Works like UI_MouseDown but reads the link from the clicked inline's Tag, and takes the
        /// DataItem from the inline's parent TextBlock.
        /// </summary>
        private void Inline_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Inline inline = e.OriginalSource as Inline;
            if (inline != null)
            {
                TextBlock parent = inline.Parent as TextBlock;
                if (inline.Tag != null && inline.Tag.ToString() != "")
                {
                    if (!IsWebLink(inline.Tag.ToString()))
                    {
                        LoggerMgr.Instance.WriteLine(String.Format("跳向链接失败,原因:{0}", inline.Tag.ToString()));
                        return;
                    }
                    try
                    {
                        Process.Start(inline.Tag.ToString());
                        DataItem item = DataItem.GetDataItem(parent);
                        UIControler.Instance.UpdateMessages.RemoveLink(item.Title, item.Link);

                        e.Handled = true;
                    }
                    catch (Exception ex)
                    {
                        LoggerMgr.Instance.WriteLine(String.Format("跳向链接失败,原因:{0}", ex.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only absolute URIs with the http or https scheme; relative paths and other
        /// schemes return false.
        /// </summary>
        private static bool IsWebLink(string link)
        {
            Uri uri;
            return Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// A copy of the SmallMode settings, refreshed by Update.
        /// </summary>
        TextProperty CurrentSetting
        {
            get;
            set;
        }


        double Speed
        {
            get
            {
                return CurrentSetting.Speed;
            }
        }

        /// <summary>
        /// The gap between entries is four times the font size; font size 20 gives 80.
        /// </summary>
        double TextMargin
        {
            get
            {
                return CurrentSetting.FontSize * 4;
            }

        }

        /// <summary>
        /// The system message already taken from SystemMessages and waiting to be shown next.
        /// </summary>
        public DataItem SystemItem
        {
            get;
            set;
        }

        /// <summary>
        /// The update message to show next; Prev moves it back.
        /// </summary>
        public DataItem UpdateItem
        {
            get;
            set;

        }

        /// <summary>
        /// Width in pixels of the resize band that WndProc checks at the left, right and bottom
        /// edges.
        /// </summary>
        private readonly int bThickness = 4;

        public bool IsPause
        {
            get
            {
                return bPause;
            }
        }

        private HeaderS header;
        private DragMoveExtention dragMove;
        private DispatcherTimer showTimer;
        private DispatcherTimer moveTimer;
        /// <summary>
        /// Set by Pause; while it is set, ticks only clear lastUpdate.
        /// </summary>
        private bool bPause;
        private bool isRunning;
        /// <summary>
        /// bShowTip, iDelay and sTip hold a pending tip between ShowTip and the tick that shows it.
        /// </summary>
        private bool bShowTip;
        private int iDelay;
        private string sTip;
        private Point mousePoint = new Point();
        /// <summary>
        /// DateTime.MinValue means there is no previous tick to measure from.
        /// </summary>
        private DateTime lastUpdate;
        /// <summary>
        /// Holds the same entries as the canvas, oldest first, so the last element is the rightmost
        /// entry.
        /// </summary>
        List<FrameworkElement> allUIs = new List<FrameworkElement>();


        public bool IsRunning
        {
            get { return this.isRunning; }
        }

        /// <summary>
        /// When already running, Start only clears the pause; a first start clears any old entries
        /// and starts the timer.
        /// </summary>
        public void Start()
        {
            if (isRunning)
            {
                if (bPause)
                {
                    bPause = false;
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

        /// <summary>
        /// Clears the strip and moves UpdateItem back to the item before the first non-system entry
        /// that has one. Clearing empties allUIs, which ends the loop. The next tick then adds the
        /// earlier item.
        /// </summary>
        public void Prev()
        {
            if (isRunning == false)
            {
                return;
            }
            for (int i = 0; i < allUIs.Count; i++)
            {
                DataItem item = DataItem.GetDataItem(allUIs[i]);
                if (!item.IsSystem)
                {
                    DataItem prev = UIControler.Instance.UpdateMessages.GetPrevItem(item);
                    if (prev != null)
                    {
                        UpdateItem = prev;
                        allCvs.Children.Clear();
                        allUIs.Clear();
                    }
                }
            }

        }

        /// <summary>
        /// Show(false) collapses the strip and the header. Show(true) makes the strip visible only
        /// when it has entries; otherwise it leaves the strip hidden and clears the pause so ticks
        /// can add entries again.
        /// </summary>
        public void Show(bool bShow)
        {
            if (bShow == false)
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (allCvs.Children.Count > 0)
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.Visibility = System.Windows.Visibility.Hidden;
                    bPause = false;
                }
            }

            if (bShow == false)
            {
                header.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Foreground and font family are set on the canvas as inherited values so every entry
        /// picks them up; the background goes on the border, and Alpha becomes the window's
        /// opacity.
        /// </summary>
        public void Update()
        {
            if (CurrentSetting == null)
            {
                CurrentSetting = new TextProperty();
            }
            SubTitleConfig.Instance.SmallMode.ClonePropertiesTo(CurrentSetting);
            allCvs.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(CurrentSetting.ForeColor));
            border.SetValue(Control.BackgroundProperty, new SolidColorBrush(CurrentSetting.Background));
            allCvs.SetValue(TextBlock.FontFamilyProperty, new FontFamily(CurrentSetting.Font));

            this.Opacity = CurrentSetting.Alpha;
        }

        /// <summary>
        /// The tip is shown by the timer after a short delay, and only if the strip is empty at
        /// that moment.
        /// </summary>
        public void ShowTip(string tip)
        {
            bShowTip = true;
            sTip = tip;
            iDelay = 0;
        }

        /// <summary>
        /// Entries stay where they are; the next Start clears them because isRunning is false.
        /// </summary>
        public void Stop()
        {
            isRunning = false;
            moveTimer.Stop();
        }

        public void Pause()
        {
            bPause = true;
        }

        /// <summary>
        /// Closing raises Closed, which stops the timers and saves the bounds.
        /// </summary>
        public void ShutDown()
        {
            Close();
        }

        /// <summary>
        /// Shifts every entry by the width change so entries keep their distance from the right
        /// edge; widening by 100 moves each entry 100 to the right.
        /// </summary>
        private void RelocateUI(double preWidth, double newWidth)
        {
            if (preWidth == newWidth)
            {
                return;
            }
            foreach (FrameworkElement ui in allUIs)
            {
                double left = Canvas.GetLeft(ui);
                left += newWidth - preWidth;
                Canvas.SetLeft(ui, left);
            }
        }

        /// <summary>
        /// Set while the mouse is over an entry; unlike bPause it keeps the timing running.
        /// </summary>
        bool bAllPause = false;
    }
}
