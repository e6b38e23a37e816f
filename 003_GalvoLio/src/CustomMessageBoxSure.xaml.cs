/*
 * Shows a dialog window that carries a text message in TipMessage and binds the DialogCommands.No
 * command to a handler that ends the dialog. The text constructor stores the message before the
 * window content loads, and the owner constructor builds on it and then attaches the owner window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio
{
    /// <summary>
    /// CustomMessageSure.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMessageBoxSure : Window
    {
        #region 构造函数
        public CustomMessageBoxSure()
        {
            InitializeComponent();

            // Any DialogCommands.No raised in this window runs CloseExecute.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(GalvoLio.DialogCommands.No, CloseExecute));
        }

        /// <summary>
        /// 把一个窗口作为参数
        /// </summary>
        public CustomMessageBoxSure(string text, Window owner)
            : this(text)
        {
            // This runs after the chained text constructor, so the message and command binding are
            // already in place.
            this.Owner = owner;
        }

        /// <summary>
        /// 自定义提示信息
        /// </summary>
        public CustomMessageBoxSure(string text)
        {
            // TipMessage raises no change notification, so it is assigned before
            // InitializeComponent loads the content.
            TipMessage = text;
            InitializeComponent();
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(GalvoLio.DialogCommands.No, CloseExecute));
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 提示信息
        /// </summary>
        public string TipMessage
        {
            get;
            set;
        }
        #endregion

        #region 私有方法
        private void CloseExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true, even though the command is No.
            this.DialogResult = true;  
        }
        #endregion
    }
}
