/*
 * Edits an HttpPage in place and keeps a property copy taken at construction, so the No command
 * can restore the page while Yes simply closes with the edits kept. Command bindings are added
 * before InitializeComponent. The login command hands the login address text, this window and the
 * page to MainDataClass.Instance.CkeckHttpLogin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MoreFoundClass.Data;
namespace GalvoLio
{
    /// <summary>
    /// ModifyPageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPageWindow : Window
    {
        public MFData MoreFoundData { get { return MainDataClass.MainData; } }
        /// <summary>
        /// The only undo source; it holds the page's values as they were when the window was
        /// constructed.
        /// </summary>
        HttpPage Backup = new HttpPage();
        public HttpPage CurrentHttpPage { get; set; }
        public ModifyPageWindow(HttpPage hp)
        {
            this.CurrentHttpPage = hp;
            // Taken before InitializeComponent, so the snapshot precedes any change made through
            // the window's controls.
            CurrentHttpPage.ClonePropertiesTo(Backup);
            InitialCommandBinding();
            InitializeComponent();
        }
        public ModifyPageWindow(HttpPage hp, Window owner)
            : this(hp)
        {
            this.Owner = owner;
        }


        private void ModifyPageLoaded(object sender, RoutedEventArgs e)
        {
            // A page that already has login data opens with NeedLogin checked and its RegisterUrl
            // shown.
            if (CurrentHttpPage.HttpLogin != null)
            {
                this.NeedLogin.IsChecked = true;
                LoginAddress.Text = CurrentHttpPage.HttpLogin.RegisterUrl;
            }
        }
        #region Commands
        /// <summary>
        /// Initial Commands
        /// </summary>
        public void InitialCommandBinding()
        {
            CommandBindings.Add(new CommandBinding(DialogCommands.Yes, YesExecute));
            CommandBindings.Add(new CommandBinding(DialogCommands.No, NoExecute));
            CommandBindings.Add(new CommandBinding(DialogCommands.LoginPage, LoginPageExecute, LoginPageCanExecute));
        }

        #region Yes Command
        private void YesExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region No Command
        private void NoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Writes the construction-time values back onto the same HttpPage object, undoing
            // edits for every holder of that reference.
            Backup.ClonePropertiesTo(CurrentHttpPage);
            this.Close();
        }
        #endregion

        #region LoginPageCommand

        public void LoginPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // LoginAddress can still be null because bindings exist before InitializeComponent
            // creates the controls.
            e.CanExecute = this.LoginAddress != null && RegularExps.UrlReg2(LoginAddress.Text);
        }

        private void LoginPageExecute(object sender, ExecutedRoutedEventArgs e)
        {
            MainDataClass.Instance.CkeckHttpLogin(LoginAddress.Text, this, CurrentHttpPage);
        }
        #endregion
        #endregion

        #region DragAndOut

        private void DragAndMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // A double click does not start DragMove.
            if (e.ClickCount == 1)
            {
                this.DragMove();
            }
        }
        #endregion

    }
}
