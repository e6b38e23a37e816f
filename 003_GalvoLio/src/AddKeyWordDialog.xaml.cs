/*
 * Modal dialog whose confirm and cancel actions come in through the shared DialogCommands Yes and
 * No bindings. Confirming also asks the main window to pick up the selected keywords.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using System.Windows.Forms.Integration;

namespace GalvoLio
{
    /// <summary>
    /// AddKeyWordDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddKeyWordDialog : Window
    {
        public AddKeyWordDialog()
        {
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(DialogCommands.Yes,YesExecute));
            CommandBindings.Add(new CommandBinding(DialogCommands.No, NoExecute));
        }

        public AddKeyWordDialog(Window owner):this ()
        {
            Owner = owner;
        }

        private void NoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void YesExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
            // Runs after the result is set, so the main window acts on the keywords while this
            // dialog is closing.
            MainDataClass.WindowMain.SelectKeyWords();
        }
    }
}
