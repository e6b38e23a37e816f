/*
 * A toolbar window for the WindowN it is given: its buttons pause, resume or step back that
 * window, open the configuration dialog on its normal page, switch mode or call
 * UIControler.Show(false). Play and Pause swap visibility on each click and are resynced with
 * IsPause whenever the toolbar's visibility changes. The theme check boxes mirror and update
 * SubTitleConfig's normal-mode theme, and Theme holds a set of brushes with a name and width.
 */
using MoreFoundClass.Data;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace GalvoLio.SubTitle {
    /// <summary>
    /// Headern.xaml 的交互逻辑
    /// </summary>
    public partial class HeaderN : Window {
        private WindowN windowN;
        public double HeaderWidth = 320;
        public HeaderN(WindowN win) {
            // Any exception here is only logged; if InitializeComponent throws, windowN stays
            // unset and no handlers are attached.
            try {
                this.InitializeComponent();
                windowN = win;
                InitEvents();

            }
            catch (Exception ex) {
                MFLogWriter.Instance.WriteLog(ex);
            }
        }

        private void InitEvents() {
            //button
            btPause.Click += (Object oo, RoutedEventArgs ee) => {
                windowN.Pause();
                btPause.Visibility = Visibility.Collapsed;
                btPlay.Visibility = Visibility.Visible;
            };
            btPlay.Click += btPlay_Click;
            btPrev.Click += (Object oo,RoutedEventArgs ee)=>
            {
                windowN.Prev();
            };

            
            
            btOption.Click += (Object oo,RoutedEventArgs ee) =>
            {
                // Modal and owned by the main window, so this handler blocks until the
                // configuration dialog closes.
                ConfigWindow config = new ConfigWindow();
                config.Owner = MainDataClass.WindowMain;
                config.SelectNormalConfig();
                config.ShowDialog();
            };
            btExchange.Click += (Object oo, RoutedEventArgs ee) =>
            {
                this.Visibility = Visibility.Hidden;
                UIControler.Instance.ExchangeMode();
            };
            btClose.Click += (Object oo, RoutedEventArgs ee) => {
                UIControler.Instance.Show(false);
            };

            // Only the button state is refreshed here; windowN itself is neither started nor
            // paused.
            this.IsVisibleChanged += (Object sender1, DependencyPropertyChangedEventArgs e1) => {
                if (windowN.IsPause) {
                    btPlay.Visibility = Visibility.Visible;
                    btPause.Visibility = Visibility.Collapsed;
                }
                else {
                    btPlay.Visibility = Visibility.Collapsed;
                    btPause.Visibility = Visibility.Visible;
                }
            };

        }

        /// <summary>
        /// Internal rather than private, so it can be called from elsewhere in the assembly as well
        /// as by the Play button.
        /// </summary>
        internal void btPlay_Click(object sender, RoutedEventArgs e)
        {
            windowN.Start();
            btPlay.Visibility = Visibility.Collapsed;
            btPause.Visibility = Visibility.Visible;
        }

        public void UpdateCheck() {
            var t = SubTitleConfig.Instance.NormalMode.Theme;
            // A box is checked only when its Tag string equals the stored theme; if no Tag
            // matches, all six end up unchecked.
            this.ckBlue.IsChecked = (t == this.ckBlue.Tag.ToString());
            this.ckGreen.IsChecked = (t == this.ckGreen.Tag.ToString());
            this.ckLgreen.IsChecked = (t == this.ckLgreen.Tag.ToString());
            this.ckPurple.IsChecked = (t == this.ckPurple.Tag.ToString());
            this.ckRed.IsChecked = (t == this.ckRed.Tag.ToString());
            this.ckYellow.IsChecked = (t == this.ckYellow.Tag.ToString());
        }

        private void Theme_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            // The comparison keeps a box checked for the theme already stored, such as by
            // UpdateCheck, from triggering another Update.
            if (SubTitleConfig.Instance.NormalMode.Theme != check.Tag.ToString())
            {
                SubTitleConfig.Instance.NormalMode.Theme = check.Tag.ToString();
                UIControler.Instance.Update();
            }
        }
    }

    #region Theme
    /// <summary>
    /// Holds brushes and sizing; KeyWordBrush and UpdateBrush2 default to black, while UpdateBrush,
    /// SystemBrush, TipBrush and ThemeName stay null until assigned.
    /// </summary>
    public class Theme {
        public Brush UpdateBrush;
        public Brush KeyWordBrush = new SolidColorBrush(Colors.Black);
        public Brush UpdateBrush2 = new SolidColorBrush(Colors.Black);
        public Brush BackgroundBrush2 = new SolidColorBrush(Color.FromRgb(232, 251, 255));
        public Brush SystemBrush;
        public Brush TipBrush;
        public String ThemeName;
        public double width = 350;

    }
    #endregion
}
