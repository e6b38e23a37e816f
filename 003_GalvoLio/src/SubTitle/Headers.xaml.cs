/*
 * HeaderS is a toolbar window for the WindowS it is given, wired like HeaderN: Pause, Play and
 * Prev drive that window, Option opens the configuration dialog on its simple page, Exchange hides
 * the toolbar and switches mode, and Close calls UIControler.Show(false). DataItem holds one
 * entry's title, metadata, creation time, key and link, fixed at construction except LastRead and
 * NeedPrefix, and can be attached to any DependencyObject through its static get and set methods.
 */
using MoreFoundClass.Data;
using System;
using System.Windows;

namespace GalvoLio.SubTitle
{
    /// <summary>
    /// Headers.xaml 的交互逻辑
    /// </summary>
    public partial class HeaderS : Window {
        private WindowS windowS;
        public double HeaderWidth = 225;
        public HeaderS(WindowS win) {
            // Exceptions are only logged, so a failed InitializeComponent leaves windowS unset and
            // the buttons without handlers.
            try {
                this.InitializeComponent();
                windowS = win;
                InitEvents();
                
            }
            catch (Exception ex) {
                MFLogWriter.Instance.WriteLog(ex);
            }
        }

        private void InitEvents() {
            btClose.Click += (Object oo, RoutedEventArgs ee) => {
                UIControler.Instance.Show(false);
            };
            btExchange.Click += (Object oo, RoutedEventArgs ee) => {
                this.Visibility = Visibility.Hidden;
                UIControler.Instance.ExchangeMode();
            };
            btOption.Click += (Object oo, RoutedEventArgs ee) => {
                ConfigWindow config = new ConfigWindow();
                config.Owner = MainDataClass.WindowMain;
                config.SelectSimpleConfig();
                config.ShowDialog();
            };
            btPause.Click += (Object oo, RoutedEventArgs ee) =>
            {
                windowS.Pause();
                btPause.Visibility = Visibility.Collapsed;
                btPlay.Visibility = Visibility.Visible;
            };
            btPlay.Click += (Object oo, RoutedEventArgs ee) =>
            {
                windowS.Start();
                btPlay.Visibility = Visibility.Collapsed;
                btPause.Visibility = Visibility.Visible;
            };
            btPrev.Click += (Object oo, RoutedEventArgs ee) =>
            {
                windowS.Prev();
            };
            
            
            // Runs on both showing and hiding, so the Play and Pause buttons match windowS.IsPause
            // when the toolbar reappears.
            this.IsVisibleChanged += (Object sender1, DependencyPropertyChangedEventArgs e1) => {
                if (windowS.IsPause) {
                    btPlay.Visibility = Visibility.Visible;
                    btPause.Visibility = Visibility.Collapsed;
                }
                else {
                    btPlay.Visibility = Visibility.Collapsed;
                    btPause.Visibility = Visibility.Visible;
                }
            };
        }
    }

    public class DataItem : DependencyObject
    {
        /// <summary>
        /// Private, so the attached value can only be read and written through SetDataItem and
        /// GetDataItem; no metadata is given, so its default is null.
        /// </summary>
        private static readonly DependencyProperty DataItemProperty = DependencyProperty.RegisterAttached("DataItem", typeof(DataItem), typeof(DataItem));
        public static void SetDataItem(DependencyObject owner, DataItem item)
        {
            // A null owner is ignored rather than throwing.
            if (owner != null)
            {
                owner.SetValue(DataItemProperty, item);
            }
        }
        public static DataItem GetDataItem(DependencyObject owner)
        {
            // Returns null both for a null owner and for an owner that never had an item set.
            if (owner == null)
            {
                return null;
            }
            return (DataItem)owner.GetValue(DataItemProperty);
        }
        private object metadata;
        private bool isSystem;
        private DateTime createTime;
        private string title, uniqueKey, link;

        /// <summary>
        /// 非系统
        /// </summary>
        public DataItem(string title, object meta, DateTime createTime, string uniqueKey, string link)
        {
            this.title = title;
            this.metadata = meta;
            // Items built by this constructor are never system items; only the two-argument
            // constructor sets isSystem.
            this.isSystem = false;
            this.createTime = createTime;
            this.uniqueKey = uniqueKey;
            this.link = link;
        }
        /// <summary>
        /// 系统
        /// </summary>
        public DataItem(object meta, DateTime createTime)
        {
            // System items get no title, key or link, so Title, UniqueKey and Link return null for
            // them.
            this.metadata = meta;
            this.isSystem = true;
            this.createTime = createTime;
        }
        public object MetaData
        {
            get { return metadata; }
        }
        public bool IsSystem
        {
            get { return isSystem; }
        }
        public DateTime CreateTime
        {
            get { return createTime; }
        }
        public DateTime LastRead { get; set; }
        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// 网页的唯一标记 ,一般都是链接地址
        /// </summary>
        public string UniqueKey
        {
            get { return uniqueKey; }
        }
        public string Link
        {
            get { return link; }
        }
        /// <summary>
        /// 是否加上 '字幕' 字样
        /// </summary>
        public bool NeedPrefix
        {
            get;
            set;
        }
        public override string ToString()
        {
            // Calls ToString on metadata, so it needs non-null metadata; a null Title, as on
            // system items, adds nothing after " T:".
            return " T:" + this.Title + " M:" + this.metadata.ToString();
        }
    }
}
