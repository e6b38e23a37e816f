/*
 * Dialog bound to the shared settings object; the DialogCommands.No command closes it.
 */
using System.Windows;
using System.Windows.Input;

namespace GalvoLio
{
    /// <summary>
    /// Interaction logic for HttpLoginTip.xaml
    /// </summary>
    public partial class HttpLoginTip : Window
    {
        public HttpLoginTip()
        {
            this.DataContext = MainDataClass.MainData.SettingConfig;
            InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, CloseExecute));
        }

        private void CloseExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            this.DialogResult = true;
        }
    }
}
