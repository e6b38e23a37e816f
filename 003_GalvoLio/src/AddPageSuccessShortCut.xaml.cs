/*
 * A dialog whose No command closes it with a true DialogResult; the owner overload chains to the
 * parameterless constructor, so the command binding is in place before Owner is set.
 */
using MoreFoundClass;
using MoreFoundClass.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio {
    /// <summary>
    /// AddPageSuccessShortCut.xaml 的交互逻辑
    /// </summary>
    public partial class AddPageSuccessShortCut : Window {
        public AddPageSuccessShortCut() {
            InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, CloseExecute));

        }
        public AddPageSuccessShortCut(Window owner) 
            : this()
        {
            Owner = owner;
        }

        private void CloseExecute(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
