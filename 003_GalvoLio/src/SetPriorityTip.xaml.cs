/*
 * Settings dialog whose DataContext is the shared SettingConfig, so its controls edit the live
 * settings directly. The No command closes it with DialogResult set to true.
 */
using System.Windows;
using System.Windows.Input;
using MoreFoundClass.Data;

namespace GalvoLio
{
    /// <summary>
    /// Interaction logic for SetPriorityTip.xaml
    /// </summary>
    public partial class SetPriorityTip : Window
    {
        public SetPriorityTip()
        {
            this.DataContext = MainDataClass.MainData.SettingConfig;
            InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, CloseExecute));
        }

        private void CloseExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog. On a window that was
            // not shown modally, it throws InvalidOperationException.
            DialogResult = true;
        }
    }
}
