/*
 * A dialog that either creates a new custom group or renames an existing one, sharing one name box
 * and one confirm command. Which mode applies is set by the constructor: with no group, a free
 * default name is filled in; with a group, its title is filled in. Names are checked against
 * MainDataClass.MainData.AllGroupHash before any change is made.
 */
using MoreFoundClass.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio
{
    /// <summary>
    /// AddGroupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddGroupWindow : Window
    {
        private HttpGroup CurrentGroup;
        /// <summary>
        /// Tries suffixes 1 to 65535 and returns the first name not yet in AllGroupHash. For
        /// example, if suffixes 1 and 2 are taken, it returns suffix 3. If every suffix is taken,
        /// it returns null.
        /// </summary>
        private string GetNewName()
        {
            for (int i = 1; i < 65536; i++)
            {
                string name = "新建分组" + i.ToString();
                if (!MainDataClass.MainData.AllGroupHash.ContainsKey(name))
                    return name;
            }
            return null;
        }

        public AddGroupWindow()
        {
            // The command bindings are added before InitializeComponent, so the confirm command
            // can be queried while GroupName is still null.
            InitCommandBindings();

            InitializeComponent();
            this.GroupName.Text = GetNewName();
        }
        public AddGroupWindow(Window owner)
            : this()
        {
            this.Owner = owner;
        }
        public AddGroupWindow(HttpGroup group, Window onwer)
            : this(group)
        {
            this.Owner = onwer;
        }
        /// <summary>
        /// Rename mode: keeping the group here makes AppendExecute edit it instead of creating a
        /// new one.
        /// </summary>
        public AddGroupWindow(HttpGroup group)
        {
            InitCommandBindings();

            InitializeComponent();
            this.CurrentGroup = group;
            this.GroupName.Text = group.Title;
        }

        private void InitCommandBindings()
        {
            this.CommandBindings.Add(new CommandBinding(DialogCommands.Append, AppendExecute, AppendCanExecute));
            this.CommandBindings.Add(new CommandBinding(DialogCommands.No, NoExecute));
        }

        private void AppendCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Confirm is enabled only when the trimmed name is non-blank. The null check covers
            // queries that arrive before GroupName exists.
            if (this.GroupName != null && !string.IsNullOrEmpty(this.GroupName.Text.Trim()))
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        private void AppendExecute(object sender, ExecutedRoutedEventArgs e)
        {
            string name = this.GroupName.Text.Trim();
            // A null CurrentGroup means create mode. The new group is added to the main data and
            // also becomes the current group.
            if (this.CurrentGroup == null)
            {
                if (MainDataClass.MainData.AllGroupHash.ContainsKey(name))
                {
                    new CustomMessageBoxSure("分组已经存在!", this).ShowDialog();
                    return;
                }
                var group = new HttpGroup(this.GroupName.Text.Trim(), GroupType.Custom);
                MainDataClass.MainData.AddGroup(group);
                MainDataClass.MainData.CurrentHttpGroup = group;
            }
            else
            {
                // In rename mode, a name that already belongs to this same group is accepted
                // without change. A name owned by another group is refused, and the dialog stays
                // open.
                if (MainDataClass.MainData.AllGroupHash.ContainsKey(name))
                {
                    if (!MainDataClass.MainData.AllGroupHash[name].Equals(this.CurrentGroup))
                    {
                        new CustomMessageBoxSure("分组已经存在!", this).ShowDialog();
                        return;
                    }
                }
                else
                    this.CurrentGroup.Title = name;
            }
            // Setting DialogResult closes a window shown with ShowDialog and returns this value to
            // the caller.
            this.DialogResult = true;
        }

        private void NoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
