/*
 * Provides a WPF dialog for editing the shared application settings and the subtitle display
 * styles. The constructor snapshots the shared SettingConfig into BackUpConfig and binds the
 * window to the live config. It also copies the normal and simple subtitle styles into local
 * TextProperty objects that back two panels. The Yes command writes the style copies and the
 * hotkey back to SubTitleConfig.Instance, closes the window and calls
 * UIControler.Instance.Update(). The No command restores the snapshot. The two hotkey editors
 * mirror each other, so a single shortcut is edited from either panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.Ribbon.Events;
using GalvoLio.SubTitle;
using MoreFoundClass.Data;

namespace GalvoLio
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window
    {
        #region Fields

        /// <summary>
        /// Snapshot of the shared config, filled in the constructor before any binding can change
        /// it. CancelExecute copies it back because bound edits go straight into the live object.
        /// </summary>
        Config BackUpConfig=new Config();
        #endregion

        #region Properties

        /// <summary>
        /// 常规模式样式设置
        /// </summary>
        public SubTitle.TextProperty SettingNormal
        {
            get;
            set;
        }
        /// <summary>
        /// 精简模式样式设置
        /// </summary>
        public SubTitle.TextProperty SettingSimple
        {
            get;
            set;
        }

        /// <summary>
        /// 字体列表
        /// </summary>
        public ObservableCollection<String> FontList
        {
            get;
            set;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Looks up the family name in the current UI culture's language. If the font has no
        /// non-empty name in that language, the original family is returned unchanged.
        /// </summary>
        private FontFamily GetLocalizedFontFamily(FontFamily font)
        {
            string newName = font.FamilyNames[XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.Name)];
            return !string.IsNullOrEmpty(newName)
                ? new FontFamily(newName) : font;
        }

        void InitFonts()
        {
            // Clearing first means a repeated call rebuilds the list instead of appending
            // duplicates. The result holds one entry per installed family.
            FontList.Clear();
            foreach (FontFamily font in Fonts.SystemFontFamilies)
            {
                FontFamily localizedFont = GetLocalizedFontFamily(font);
                FontList.Add(localizedFont.ToString());
            }
        }

        #endregion

        #region 界面和命令处理
        /// <summary>
        /// 允许在客户区拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DragAndMoveWindow(Object sender, MouseButtonEventArgs e)
        {
            // Requiring a single click keeps a double-click from starting a drag. DragMove also
            // needs the left button to be down.
            if (e.ClickCount == 1 && e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public ConfigWindow()
        {
            // Maps the dialog commands to the confirm, cancel, reset-colors and move-focus
            // handlers below.
            this.CommandBindings.Add(new CommandBinding(DialogCommands.Yes, YesExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, CancelExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.UnDo, ResetExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.MoveNext, MoveNextExecute));

            FontList = new ObservableCollection<String>();
            this.SettingNormal = new SubTitle.TextProperty();
            this.SettingSimple = new SubTitle.TextProperty();
            //备份原设置
            MainDataClass.MainData.SettingConfig.ClonePropertiesTo(this.BackUpConfig);
            // The window's bindings edit the live shared config directly, which is why the backup
            // is taken on the line before.
            this.DataContext = MainDataClass.MainData.SettingConfig;

            // Named controls such as simpleConfig, aclNormal and txtSimplePreview exist only after
            // InitializeComponent, so every later step must follow it.
            this.InitializeComponent();
            //载入设置
            SubTitle.SubTitleConfig.Instance.NormalMode.ClonePropertiesTo(this.SettingNormal);
            SubTitle.SubTitleConfig.Instance.SmallMode.ClonePropertiesTo(this.SettingSimple);

            // These panels are rebound to the local copies. Their edits stay out of SubTitleConfig
            // until YesExecute commits them.
            this.simpleConfig.DataContext = this.SettingSimple;
            this.normalConfig.DataContext = this.SettingNormal;

            //初始化字体列表
            InitFonts();

            InitAccelerater();
            // The preview's brushes are built by hand from Color values. ColorPicker_ItemClicked
            // and SimpleDefault_Click repeat this whenever the colors change.
            this.txtSimplePreview.Background = new SolidColorBrush(SettingSimple.Background);
            this.txtSimplePreview.Foreground = new SolidColorBrush(SettingSimple.ForeColor);
        }

        /// <summary>
        /// Both editors are loaded from the same singleton hotkey. MakeText refreshes each editor's
        /// displayed text after its fields are set.
        /// </summary>
        void InitAccelerater()
        {
            //绑定用的是单例的Accelerater
            aclNormal.IsAlt = SubTitle.SubTitleConfig.Instance.Accelerater.IsAlt;
            aclNormal.IsCtrl= SubTitle.SubTitleConfig.Instance.Accelerater.IsCtrl;
            aclNormal.IsShift= SubTitle.SubTitleConfig.Instance.Accelerater.IsShift;
            aclNormal.Key = SubTitle.SubTitleConfig.Instance.Accelerater.Key;
            aclNormal.MakeText();

            aclSimple.IsAlt = SubTitle.SubTitleConfig.Instance.Accelerater.IsAlt;
            aclSimple.IsCtrl = SubTitle.SubTitleConfig.Instance.Accelerater.IsCtrl;
            aclSimple.IsShift = SubTitle.SubTitleConfig.Instance.Accelerater.IsShift;
            aclSimple.Key = SubTitle.SubTitleConfig.Instance.Accelerater.Key;
            aclSimple.MakeText();
        }
        void YesExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // If either copy differs from its source, both copies are written back. If neither
            // differs, the styles are left untouched.
            if (SettingNormal.Equals(SubTitle.SubTitleConfig.Instance.NormalMode) == false ||
                    SettingSimple.Equals(SubTitle.SubTitleConfig.Instance.SmallMode) == false
                )
            {
                //确认提交修改
                SettingNormal.ClonePropertiesTo(SubTitle.SubTitleConfig.Instance.NormalMode);
                SettingSimple.ClonePropertiesTo(SubTitle.SubTitleConfig.Instance.SmallMode);
            }

            // Only aclNormal is read. Accelerater_TextChanged keeps aclSimple equal to it, so the
            // value matches either panel.
            SubTitle.SubTitleConfig.Instance.Accelerater.IsAlt = this.aclNormal.IsAlt;
            SubTitle.SubTitleConfig.Instance.Accelerater.IsCtrl = this.aclNormal.IsCtrl;
            SubTitle.SubTitleConfig.Instance.Accelerater.IsShift = this.aclNormal.IsShift;
            SubTitle.SubTitleConfig.Instance.Accelerater.Key = this.aclNormal.Key;

            // IsChecked is nullable, and comparing with true turns an indeterminate null into
            // false.
            MainDataClass.MainData.SettingConfig.SelectClose = this.SelectClose.IsChecked == true;

            //关闭配置对话框
            this.Close();
            // Runs after Close, so the UI is refreshed with the values committed above.
            UIControler.Instance.Update();
        }
        /// <summary>
        /// Only the shared config needs restoring. The local style copies and hotkey editors were
        /// never written to the singleton, so closing discards them.
        /// </summary>
        void CancelExecute(object sender, ExecutedRoutedEventArgs e)
        {
            //取消不修改配置
            this.BackUpConfig.ClonePropertiesTo(MainDataClass.MainData.SettingConfig);
            //关闭配置对话框
            this.Close();
        }
        void ResetExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Changes the live config at once. A later cancel still undoes it through
            // BackUpConfig.
            MainDataClass.MainData.SettingConfig.InitColor();
        }

        void MoveNextExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Asks for the element focused in the focus scope of this.Window. If nothing is
            // focused, the command does nothing.
            UIElement focusedElement = FocusManager.GetFocusedElement(this.Window) as UIElement;
            if (focusedElement != null)
            {
                // Next moves focus to the following element in tab order.
                focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        #endregion

        /// <summary>
        /// 用户习惯
        /// </summary>
        public KeyValuePair<BrowseHabit, String>[] UserHabit
        {
            get
            {
                // Builds a fresh array on each get, pairing each BrowseHabit value with the text
                // shown for it.
                return new KeyValuePair<BrowseHabit, string>[] {
                                new KeyValuePair<BrowseHabit, string>(BrowseHabit.Normal, "查看最新"), 
                                new KeyValuePair<BrowseHabit, string>(BrowseHabit.Color, "突出显示"), 
                                new KeyValuePair<BrowseHabit, string>(BrowseHabit.Web, "浏览网页") };
                
            }
        }

        private void ColorPicker_ItemClicked(object sender, GalleryItemEventArgs e)
        {
            // Items without a Tag are ignored, and the popup stays open in that case.
            if ( e.Item == null|| e.Item.Tag == null)
                return;

            //校色源自公共数据类
            if (string.Equals(e.GalleryTool.Id, "Fore"))
            {
                // The Fore and Back galleries store the Tag text as strings on the shared config,
                // which the window is bound to.
                MainDataClass.MainData.SettingConfig.KeywordColor = e.Item.Tag.ToString();
            }
            else if (string.Equals(e.GalleryTool.Id, "Back"))
            {
                MainDataClass.MainData.SettingConfig.NewContentColor = e.Item.Tag.ToString();
            }
            //精简模式的颜色绑定到字体的特殊属性上
            else  if (e.GalleryTool.Id == "SimpleBackground")
            {
                // The simple-mode colors are Color values, so the Tag text is parsed with
                // ColorConverter before it is stored and shown in the preview.
                ColorConverter colorConverter = new ColorConverter();
                SettingSimple.Background =(Color)(colorConverter.ConvertFrom(e.Item.Tag.ToString()));
                this.txtSimplePreview.Background = new SolidColorBrush(SettingSimple.Background);
            }
            else if (e.GalleryTool.Id == "SimpleForeground")
            {
                ColorConverter colorConverter = new ColorConverter();
                SettingSimple.ForeColor = (Color)(colorConverter.ConvertFrom(e.Item.Tag.ToString()));
                this.txtSimplePreview.Foreground = new SolidColorBrush(SettingSimple.ForeColor);
            }
            //关闭弹出菜单
            var element = (sender as FrameworkElement).Tag as Infragistics.Windows.Ribbon.MenuTool;
            // The sender's Tag is expected to hold the MenuTool that owns the gallery. The menu is
            // closed and focus is returned to it.
            element.IsOpen = false;
            element.Focus();
        }
        #region
        /// <summary>
        /// 常规默认样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NormalDefault_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is matched by value, so the selection only takes effect if this name
            // appears in FontList and the theme appears in the theme combo's items.
            this.cmbNormalFont.SelectedItem = "宋体";
            this.cmbNormalTheme.SelectedItem ="橘色";
            this.sldNormalFontSize.Value = 30.0;
            this.sldNormalOpacity.Value = 1.0;
            this.sldNormalSpeed.Value= 100.0;
            this.aclNormal.IsShift = false;
            this.aclNormal.IsCtrl = true;
            this.aclNormal.IsAlt = true;

            // Together with the flags above, this sets the default shortcut to Ctrl+Alt+Q.
            this.aclNormal.Key = Key.Q;
            
        }
        /// <summary>
        /// 精简模式默认样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleDefault_Click(object sender, RoutedEventArgs e)
        {
            this.sldSimpleOpacity.Value = 1.0;
            this.sldSimpleSpeed.Value = 65.0;
            // The simple colors are set on SettingSimple directly, and the preview brushes are
            // updated to match, as in ColorPicker_ItemClicked.
            this.SettingSimple.Background = Colors.Black;
            this.txtSimplePreview.Background = Brushes.Black ;
            // Red 255, green 192, blue 0.
            this.SettingSimple.ForeColor= Color.FromRgb(0xFF, 0xC0, 0);

            this.txtSimplePreview.Foreground = new SolidColorBrush(SettingSimple.ForeColor);

            this.aclSimple.IsShift = false;
            this.aclSimple.IsCtrl = true;
            this.aclSimple.IsAlt = true;
            this.aclSimple.Key = Key.Q;
        }
        #endregion
        private void Accelerater_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A change in either editor is copied into the other, so both always show the shortcut
            // that YesExecute saves.
            if (sender == this.aclNormal)
            {
                this.AcceleraterDataExchange(this.aclSimple, this.aclNormal);
                return;
            }
            this.AcceleraterDataExchange(this.aclNormal, this.aclSimple);
        }

        /// <summary>
        /// Copies the three modifier flags and the key from source to target, then rebuilds the
        /// target's text.
        /// </summary>
        void AcceleraterDataExchange(Accelerater target, Accelerater source)
        {
            target.IsCtrl = source.IsCtrl;
            target.IsAlt = source.IsAlt;
            target.IsShift = source.IsShift;
            target.Key = source.Key;
            target.MakeText();
        }

        private void Theme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the preview text
            // blocks exist, so such events are skipped.
            if (!this.IsInitialized)
                return;

            ComboBox combox = sender as ComboBox;
            string themeName = combox.SelectedItem.ToString();
            // The selected name is used as a key into ThemeProvider.Themes. Its system and update
            // brushes then color the two normal-mode previews.
            txtNormalSystemPreview.Foreground = (ThemeProvider.Themes[themeName] as Theme).SystemBrush;
            txtNormalUpdatePreview.Foreground = (ThemeProvider.Themes[themeName] as Theme).UpdateBrush;
        }
        /// <summary>
        /// 将配置窗口的页面切换到常规设置
        /// </summary>
        public void SelectNormalConfig()
        {
            // Tab index 4 is the page that holds the style settings.
            this.tabMain.SelectedIndex = 4;
        }
        /// <summary>
        /// 将配置窗口的页面切换到精简模式
        /// </summary>
        public void SelectSimpleConfig()
        {
            this.tabMain.SelectedIndex = 4;
            // Opens the same tab and also sets normalConfig to its second item.
            this.normalConfig.SelectedIndex = 1;
        }
    }
}
