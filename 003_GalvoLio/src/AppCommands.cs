/*
 * Static set of named RoutedCommand objects that menus, buttons and key bindings can point at.
 * Each command is created once when the class is initialised and exposed through a getter, so
 * every reference gets the same instance. The commands hold no logic. When executed, one travels
 * up the element tree until a CommandBinding for that exact instance handles it. With no binding
 * on the route, it reports that it cannot execute.
 */
using System.Windows.Input;

namespace GalvoLio
{
    public static class AppCommands
    {
        /// <summary>
        /// Created with no name, owner type or input gestures, so any keyboard shortcut for it has
        /// to come from a separate InputBinding or KeyBinding.
        /// </summary>
        private static RoutedCommand _close = new RoutedCommand();
        /// <summary>
        /// 关闭某个窗口
        /// </summary>
        public static RoutedCommand Close
        {
            // Returns the same instance on every call; CommandBinding matches commands by
            // reference, so a handler bound to this value receives every execution of it.
            get { return AppCommands._close; }
        }

        /// <summary>
        /// A distinct instance from _close, so executing one never triggers the handler bound to
        /// the other.
        /// </summary>
        private static RoutedCommand _closeAll = new RoutedCommand();
        /// <summary>
        /// 关闭所有窗口
        /// </summary>
        public static RoutedCommand CloseAll
        {
            get { return AppCommands._closeAll; }
        }

        private static RoutedCommand _maximize = new RoutedCommand();
        /// <summary>
        /// 最大化窗口
        /// </summary>
        public static RoutedCommand Maximize
        {
            get { return AppCommands._maximize; }
        }

        private static RoutedCommand _minimize = new RoutedCommand();
        /// <summary>
        /// 最小化窗口
        /// </summary>
        public static RoutedCommand Minimize
        {
            get { return AppCommands._minimize; }
        }

        private static RoutedCommand _save = new RoutedCommand();
        /// <summary>
        /// 保存配置
        /// </summary>
        public static RoutedCommand Save
        {
            get { return AppCommands._save; }
        }

        /// <summary>
        /// Separate from _save; a window that should answer both must bind each one, since neither
        /// routes to the other's handler.
        /// </summary>
        private static RoutedCommand _saveSilence = new RoutedCommand();
        /// <summary>
        /// 静默保存
        /// </summary>
        public static RoutedCommand SaveSilence
        {
            get { return AppCommands._saveSilence; }
        }

        private static RoutedCommand _load = new RoutedCommand();
        /// <summary>
        /// 加载配置
        /// </summary>
        public static RoutedCommand Load
        {
            get { return AppCommands._load; }
        }

        private static RoutedCommand _showSubTitle = new RoutedCommand();
        /// <summary>
        /// 显示字幕
        /// </summary>
        public static RoutedCommand ShowSubTitle
        {
            get { return AppCommands._showSubTitle; }
        }

        /// <summary>
        /// Paired with _showSubTitle as two separate commands rather than one toggle, so showing
        /// and closing each need their own binding.
        /// </summary>
        private static RoutedCommand _closeSubTitle = new RoutedCommand();
        /// <summary>
        /// 关闭显示字幕
        /// </summary>
        public static RoutedCommand CloseSubTitle
        {
            get { return AppCommands._closeSubTitle; }
        }

        /// <summary>
        /// Not the same instance as _switchVisibility below, despite the similar name; bindings for
        /// one ignore the other.
        /// </summary>
        private static RoutedCommand _changeVisibility = new RoutedCommand();
        /// <summary>
        /// 改变字幕占用宽度
        /// </summary>
        public static RoutedCommand ChangeVisibility
        {
            get { return AppCommands._changeVisibility; }
        }

        private static RoutedCommand _setupConfig = new RoutedCommand();
        /// <summary>
        /// 设置程序的参数配置
        /// </summary>
        public static RoutedCommand SetupConfig
        {
            get { return AppCommands._setupConfig; }
        }

        private static RoutedCommand _help = new RoutedCommand();
        /// <summary>
        /// 帮助
        /// </summary>
        public static RoutedCommand Help
        {
            get { return AppCommands._help; }
        }

        private static RoutedCommand _switchVisibility = new RoutedCommand();
        /// <summary>
        /// Window发生变化
        /// </summary>
        public static RoutedCommand SwitchVisibility
        {
            get { return AppCommands._switchVisibility; }
        }

        private static RoutedCommand _expandAll = new RoutedCommand();
        /// <summary>
        /// 展开
        /// </summary>
        public static RoutedCommand ExpandAll
        {
            get { return AppCommands._expandAll; }
        }

        /// <summary>
        /// The field is named _collapsed but is exposed as CollapsedAll; only the property name is
        /// visible outside the class.
        /// </summary>
        private static RoutedCommand _collapsed = new RoutedCommand();
        /// <summary>
        /// 折叠
        /// </summary>
        public static RoutedCommand CollapsedAll
        {
            get { return AppCommands._collapsed; }
        }

        private static RoutedCommand _enableSoundAlert = new RoutedCommand();
        /// <summary>
        /// 打开声音
        /// </summary>
        public static RoutedCommand EnableSoundAlert
        {
            get { return AppCommands._enableSoundAlert; }
        }

        /// <summary>
        /// With no binding on the route, a RoutedCommand reports it cannot execute, so a button
        /// using DisableSoundAlert is disabled wherever no handler is in scope.
        /// </summary>
        private static RoutedCommand _disableSoundAlert = new RoutedCommand();
        /// <summary>
        /// 关闭声音
        /// </summary>
        public static RoutedCommand DisableSoundAlert
        {
            get { return AppCommands._disableSoundAlert; }
        }

        private static RoutedCommand _appendShortcut = new RoutedCommand();
        /// <summary>
        /// 添加快捷命令
        /// </summary>
        public static RoutedCommand AppendShortcut
        {
            get { return AppCommands._appendShortcut; }
        }

        private static RoutedCommand _deleteKeyword = new RoutedCommand();
        /// <summary>
        /// 删除关键词
        /// </summary>
        public static RoutedCommand DeleteKeyword
        {
            get { return AppCommands._deleteKeyword; }
        }

        /// <summary>
        /// Unrelated to DialogCommands.Append and HttpGroupCommands.Append; each is its own
        /// instance, so XAML must name the declaring class.
        /// </summary>
        private static RoutedCommand _appendDirect = new RoutedCommand();
        /// <summary>
        /// 添加一个站点
        /// </summary>
        public static RoutedCommand AppendDirect
        {
            get { return AppCommands._appendDirect; }
        }

        private static RoutedCommand _selectTheme = new RoutedCommand();
        /// <summary>
        /// 选择主题
        /// </summary>
        public static RoutedCommand SelectTheme
        {
            get { return AppCommands._selectTheme; }
        }

        private static RoutedCommand _showMainWindow = new RoutedCommand();
        /// <summary>
        /// 显示主窗口
        /// </summary>
        public static RoutedCommand ShowMainWindow
        {
            get { return AppCommands._showMainWindow; }
        }

        /// <summary>
        /// Show and hide are two commands, so one menu item cannot switch between them without
        /// changing its Command.
        /// </summary>
        private static RoutedCommand _hideMainWindow = new RoutedCommand();
        /// <summary>
        /// 隐藏主窗口
        /// </summary>
        public static RoutedCommand HideMainWindow
        {
            get { return AppCommands._hideMainWindow; }
        }
    }
}
