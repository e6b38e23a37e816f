/*
 * A yes/no dialog that closes with true from its Yes command and false from its No command,
 * marking each command handled, and keeps its message text in TipMessage.
 */
using MoreFoundClass;
using MoreFoundClass.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio {
    /// <summary>
    /// CustomMessageBoxYesNo.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMessageBoxYesNo : Window {
        public CustomMessageBoxYesNo() {
            this.CommandBindings.Add(new CommandBinding(DialogCommands.Yes, DialogCommandsYesExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, DialogCommandsNoExecute));
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">消息</param>
        /// <param name="owner">窗口</param>
        public CustomMessageBoxYesNo(string text, Window owner)
            : this(text) {
            this.Owner = owner;
        }

        /// <summary>
        /// TipMessage is assigned before InitializeComponent; as a plain auto-property it raises no
        /// change notification, so a value set after loading would not reach any binding.
        /// </summary>
        public CustomMessageBoxYesNo(string text) {
            this.CommandBindings.Add(new CommandBinding(DialogCommands.Yes, DialogCommandsYesExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, DialogCommandsNoExecute));
            this.TipMessage = text;
            InitializeComponent();
        }

        public String TipMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog closes it and makes ShowDialog
        /// return that value.
        /// </summary>
        private void DialogCommandsYesExecute(object sender, ExecutedRoutedEventArgs e) {
            this.DialogResult = true;
            e.Handled = true;
        }

        private void DialogCommandsNoExecute(object sender, ExecutedRoutedEventArgs e) {
            DialogResult = false;
            e.Handled = true;
        }
    }
}
