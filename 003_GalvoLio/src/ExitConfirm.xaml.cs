/*
 * An exit confirmation dialog that shows two settings from the shared SettingConfig as check boxes
 * and writes them back only on Yes before closing with true; No closes with false and leaves the
 * settings untouched.
 */
using MoreFoundClass;
using MoreFoundClass.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio {
    /// <summary>
    /// ExitConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class ExitConfirm : Window {

        public ExitConfirm(System.Windows.Window owner) {
            this.Owner = owner;
            InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(DialogCommands.Yes, YesExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, CancelExecute));
            this.SelectClose.IsChecked = MainDataClass.MainData.SettingConfig.SelectClose;
            // This box is the inverse of ShowCloseWarn: when warnings are shown, it starts
            // unchecked.
            this.NotShowCloseWarn.IsChecked = !MainDataClass.MainData.SettingConfig.ShowCloseWarn;
        }


        private void YesExecute(object sender, RoutedEventArgs e) {
            MainDataClass.MainData.SettingConfig.SelectClose = this.SelectClose.IsChecked ?? false;
            // Inverted back on save; an indeterminate box stores false.
            MainDataClass.MainData.SettingConfig.ShowCloseWarn = !this.NotShowCloseWarn.IsChecked ?? false;
            DialogResult = true;
        }

        private void CancelExecute(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
