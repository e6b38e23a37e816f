/*
 * Shows pending tip notifications from the shared MainDataClass.MainData.BalloonTips collection in
 * a window pinned to the bottom-right of the work area. The constructor binds the window to the
 * shared data, wires the Delete, Close and GoToPage commands, and subscribes to changes in the tip
 * collection. Each change in that collection sets or stops the tray icon flash, hides the window
 * once the collection is empty, and plays a sound on additions. Mouse enter and leave drive a 400
 * ms timer that hides the window shortly after the pointer leaves, unless it comes back first.
 */
using System.Windows;
using GalvoLio;
using MoreFoundClass.Data;
using System;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.IO;
using System.Media;

namespace GalvoLio
{
    /// <summary>
    /// Interaction logic for BalloonTip.xaml
    /// </summary>
    public partial class BalloonTip : Window
    {
        /// <summary>
        /// CloseTimer_Tick reads the Tag as a bool: true shows the window and false hides it. Tag
        /// must therefore hold a bool before the timer is started.
        /// </summary>
        public DispatcherTimer CloseTimer = new DispatcherTimer();
        
        public BalloonTip()
        {
            // DataContext is set before InitializeComponent so that the XAML bindings resolve
            // against the shared data as soon as they are created.
            this.DataContext = MainDataClass.MainData;
            // 400 ms grace period between the mouse leaving and the window hiding.
            CloseTimer.Interval = TimeSpan.FromMilliseconds(400);
            CloseTimer.Tick += new EventHandler(CloseTimer_Tick);
            InitializeComponent();
            // Delete and Close both empty the tips and hide the window. Close also turns alerts
            // off in the settings.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseExecute));
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, GoToPageExecute));
            // Every add, remove or clear on the shared tip collection is routed to
            // BalloonTipsCollectionChanged.
            MainDataClass.MainData.BalloonTips.CollectionChanged += new NotifyCollectionChangedEventHandler(BalloonTipsCollectionChanged);
        }

        private void DeleteExecute(object sender, ExecutedRoutedEventArgs e)
        {
            MainDataClass.MainData.BalloonTips.Clear();
            this.Visibility = Visibility.Hidden;
        }

        private void CloseExecute(object sender, ExecutedRoutedEventArgs e)
        {
            MainDataClass.MainData.BalloonTips.Clear();
            this.Visibility = Visibility.Hidden;
            // This setting change is the only difference between Close and Delete.
            MainDataClass.MainData.SettingConfig.ShowAlert = false;
        }

        private void GoToPageExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter comes from the command source. A missing parameter, or one that is not
            // an HtmlTipNode, reaches GoToPage as null, and GoToPage needs a non-null node.
            HtmlTipNode item = e.Parameter as HtmlTipNode;
            GoToPage(item);
        }

        public void GoToPage(HtmlTipNode node)
        {
            // Each branch casts the node to HtmlNodeText, so it must be that subtype. Tip types
            // not listed here do nothing.
            switch (node.TipType)
            {
                case TipType.HrefTip:
                    // Looks up the href in SystemAll.ItemsHash. An href that is not in the table
                    // is ignored.
                    if (MainDataClass.MainData.SystemAll.ItemsHash.ContainsKey(((HtmlNodeText)node).Href))
                    {
                        HttpPage page = MainDataClass.MainData.SystemAll.ItemsHash[((HtmlNodeText)node).Href];
                        CommonCommands.Instance.NavigateToExecute(page);
                    }
                    break;
                case TipType.ResTip:
                    // The keyword text is turned into a Uri, and its AbsoluteUri is the key into
                    // SystemKeyword.ItemsHash. A matched page is marked through HttpMarkExecute
                    // and then flagged as read.
                    Uri u=CommonMethod.GetUriFromKeyword(((HtmlNodeText)node).Text);
                    if (MainDataClass.MainData.SystemKeyword.ItemsHash.ContainsKey(u.AbsoluteUri))
                    {
                        HttpPage page = MainDataClass.MainData.SystemKeyword.ItemsHash[u.AbsoluteUri];
                        CommonCommands.Instance.HttpMarkExecute(page);
                        page.ReadState = ReadState.Read;
                    }
                    break;
                case TipType.UpdateTip:
                    // The tip is removed before the href is executed, so the collection handler
                    // updates the flashing, or hides the window if this was the last tip.
                    MainDataClass.MainData.BalloonTips.Remove(node);
                    if (((HtmlNodeText)node).Href != null)
                    {
                        MainDataClass.Instance.ExecuteUri(((HtmlNodeText)node).Href);
                    }
                    break;
            }
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer t=sender as DispatcherTimer;
            t.Stop();
            // The timer is stopped first, so each Start gives exactly one tick.
            if ((bool)t.Tag)
            {
                Show();
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        private void BalloonTipMouseLeave(object sender, MouseEventArgs e)
        {
            // False means hide when the timer fires. A MouseEnter within 400 ms stops the timer
            // and keeps the window up.
            CloseTimer.Tag = false;
            CloseTimer.Start();
        }

        private void BalloonTipMouseEnter(object sender, MouseEventArgs e)
        {
            CloseTimer.Stop();
        }

        private void BalloonTipLoaded(object sender, RoutedEventArgs e)
        {
            // Places the window 20 px from the right edge of the work area. For example, a work
            // area 1920 wide and Width 300 give Left = 1600. Top is set so the grid's bottom edge
            // meets the bottom of the work area.
            Left = SystemParameters.WorkArea.Width - Width - 20;
            Top = SystemParameters.WorkArea.Height - MainGrid.ActualHeight;
            // Subscribed after the first placement, so later growth or shrinkage of the grid
            // re-pins the bottom edge.
            MainGrid.SizeChanged += new SizeChangedEventHandler(MainGrid_SizeChanged);
        }

        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a visible window is moved here. A hidden window is re-pinned by
            // Window_IsVisibleChanged when it is shown.
            if (this.Visibility==Visibility.Visible)
            {
                Top = SystemParameters.WorkArea.Height - MainGrid.ActualHeight;
            }
        }
        #region 公用方法
        private void BalloonTipsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TSObservableCollection<HtmlTipNode> items = sender as TSObservableCollection<HtmlTipNode>;
            // When tips remain, the icon flashes for the newest one, which is the last item. An
            // empty collection hides the window and stops the flashing.
            if (items.Count > 0)
            {
                MainDataClass.WindowMain.SetFlashIcon(items[items.Count - 1]);
            }
            else if (items.Count == 0)
            {
                this.Visibility = Visibility.Hidden;
                MainDataClass.WindowMain.StopFlashTrayIcon();
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The sound path is relative to the current working directory. The sound is played
                // only when the file exists and the sound setting is on.
                if (File.Exists("Media\\sound1.wav") && MainDataClass.MainData.SettingConfig.SoundTipsEnabled)
                {
                    try
                    {
                        // Any exception from loading or playing the sound is swallowed, so the
                        // tray flash below still starts.
                        SoundPlayer p = new SoundPlayer("Media\\sound1.wav");
                        p.Play();
                    }
                    catch
                    {
                    }
                }
                MainDataClass.WindowMain.StartFlashTrayIcon();
            }
        }
        #endregion

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Uses the same bottom-pinning formula as BalloonTipLoaded, because the grid height
            // may have changed while the window was hidden.
            if (this.Visibility == Visibility.Visible)
            {
                Top = SystemParameters.WorkArea.Height - MainGrid.ActualHeight;
            }
        }
    }
}
