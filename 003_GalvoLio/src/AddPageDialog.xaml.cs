/*
 * Modal dialog that turns the shared Yes and No dialog commands into its DialogResult. Confirming
 * also asks the main window to pick up the selected pages.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio
{
    /// <summary>
    /// AddPageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddPageDialog : Window
    {
        public AddPageDialog()
        {
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(DialogCommands.Yes,YesExecute));
            CommandBindings.Add(new CommandBinding(DialogCommands.No, NoExecute));
        }

        public AddPageDialog(Window owner):this ()
        {
            Owner = owner;
        }

        private void NoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void YesExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and becomes ShowDialog's
            // return value; on a window opened with Show it throws.
            this.DialogResult = true;
            MainDataClass.WindowMain.SelectPages();
        }
    }
}
