/*
 * Static set of RoutedCommand instances for dialog actions such as confirm, cancel, apply, undo
 * and moving between steps. Each is built once and returned by a getter, so bindings can match it
 * by reference. AddKeyWordDialog and AddPageDialog bind Yes and No to set their DialogResult. The
 * others act only where something binds them.
 */
using System.Windows.Input;

namespace GalvoLio
{
    public static class DialogCommands
    {
        /// <summary>
        /// Shared by every dialog that binds it; each dialog adds its binding on itself, so
        /// execution reaches the handler of the dialog that contains the button and no other.
        /// </summary>
        private static RoutedCommand _yes = new RoutedCommand();
        /// <summary>
        /// 确定
        /// </summary>
        public static RoutedCommand Yes
        {
            get { return DialogCommands._yes; }
        }

        private static RoutedCommand _no = new RoutedCommand();
        /// <summary>
        /// 取消
        /// </summary>
        public static RoutedCommand No
        {
            get { return DialogCommands._no; }
        }

        private static RoutedCommand _apply = new RoutedCommand();
        /// <summary>
        /// 应用
        /// </summary>
        public static RoutedCommand Apply
        {
            get { return DialogCommands._apply; }
        }

        private static RoutedCommand _undo = new RoutedCommand();
        /// <summary>
        /// 撤消
        /// </summary>
        public static RoutedCommand UnDo
        {
            get { return DialogCommands._undo; }
        }

        /// <summary>
        /// Ok is a separate instance from Yes, so a dialog that binds only Yes does not respond to
        /// Ok.
        /// </summary>
        private static RoutedCommand _ok = new RoutedCommand();
        /// <summary>
        /// 关闭
        /// </summary>
        public static RoutedCommand Ok
        {
            get { return DialogCommands._ok; }
        }


        private static RoutedCommand _moveNext = new RoutedCommand();
        /// <summary>
        /// 移动到下一个
        /// </summary>
        public static RoutedCommand MoveNext
        {
            get { return DialogCommands._moveNext; }
        }

        private static RoutedCommand _loginPage = new RoutedCommand();
        /// <summary>
        /// 进入登陆界面
        /// </summary>
        public static RoutedCommand LoginPage
        {
            get { return DialogCommands._loginPage; }
        }

        /// <summary>
        /// Shares its name with HttpGroupCommands.Append but is a different instance, so a binding
        /// for one never handles the other.
        /// </summary>
        private static RoutedCommand _append = new RoutedCommand();
        public static RoutedCommand Append
        {
            get { return _append; }          
        }

        private static RoutedCommand _modify = new RoutedCommand();
        /// <summary>
        /// 修改
        /// </summary>
        public static RoutedCommand Modify
        {
            get { return _modify; }
        }

        private static RoutedCommand _detail = new RoutedCommand();
        /// <summary>
        /// 查看详情
        /// </summary>
        public static RoutedCommand Detail
        {
            get { return DialogCommands._detail; }
        }

        private static RoutedCommand _delete = new RoutedCommand();
        public static RoutedCommand Delete
        {
            get { return _delete; }
        }
    }
}
