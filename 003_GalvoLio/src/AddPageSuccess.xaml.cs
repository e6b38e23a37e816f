/*
 * A modal dialog whose Yes and No commands from DialogCommands set DialogResult to true or false,
 * which closes a window opened with ShowDialog and hands that value back to the caller.
 */
using System.Windows;
using System.Windows.Input;

namespace GalvoLio
{
    /// <summary>
    /// AddPageSuccess.xaml 的交互逻辑
    /// </summary>
    public partial class AddPageSuccess : Window
    {
        public AddPageSuccess()
        {
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(DialogCommands.Yes, YesExecute));
            CommandBindings.Add(new CommandBinding(DialogCommands.No, NoExecute));
        }

        /// <summary>
        /// Chains to the parameterless constructor so the command bindings exist, then sets Owner
        /// so the dialog stays tied to the given window.
        /// </summary>
        public AddPageSuccess(Window owner)
            : this()
        {
            Owner = owner;
        }

        void NoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        void YesExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
