/*
 * Static RoutedCommand instances for acting on address groups: adding, renaming, deleting,
 * refreshing, switching waiting or read state, and showing one group on its own. It uses the same
 * pattern as the other command classes. There is one instance per command, created once and
 * returned by a getter. Behaviour comes only from whatever CommandBinding handles it.
 */
using System.Windows.Input;

namespace GalvoLio
{
    public static class HttpGroupCommands
    {
        private static RoutedCommand _append = new RoutedCommand();
        /// <summary>
        /// 添加组
        /// </summary>
        public static RoutedCommand Append
        {
            get { return HttpGroupCommands._append; }
        }

        private static RoutedCommand _rename = new RoutedCommand();
        /// <summary>
        /// 重命名
        /// </summary>
        public static RoutedCommand Rename
        {
            get { return HttpGroupCommands._rename; }
        }

        /// <summary>
        /// Delete and GroupDelete below are two separate instances; a control bound to one is not
        /// handled by a binding for the other.
        /// </summary>
        private static RoutedCommand _delete = new RoutedCommand();
        /// <summary>
        /// 删除组
        /// </summary>
        public static RoutedCommand Delete
        {
            get { return HttpGroupCommands._delete; }
        }

        /// <summary>
        /// GroupToWaiting and GroupToSleeping are opposite states kept as two commands, so each
        /// needs its own CanExecute logic if only one should be enabled at a time.
        /// </summary>
        private static RoutedCommand _groupToWaiting = new RoutedCommand();
        /// <summary>
        /// 设置成为等待组
        /// </summary>
        public static RoutedCommand GroupToWaiting
        {
            get { return HttpGroupCommands._groupToWaiting; }
        }

        private static RoutedCommand _groupToSleeping = new RoutedCommand();
        /// <summary>
        /// 设置成为非等待组
        /// </summary>
        public static RoutedCommand GroupToSleeping
        {
            get { return HttpGroupCommands._groupToSleeping; }
        }

        private static RoutedCommand _groupUpdate = new RoutedCommand();
        /// <summary>
        /// 刷新一个组的数据
        /// </summary>
        public static RoutedCommand GroupUpdate
        {
            get { return HttpGroupCommands._groupUpdate; }
        }

        private static RoutedCommand _groupDelete = new RoutedCommand();
        /// <summary>
        /// 删除地址组
        /// </summary>
        public static RoutedCommand GroupDelete
        {
            get { return HttpGroupCommands._groupDelete; }
        }

        /// <summary>
        /// Same pattern for read state: GroupToRead and GroupToUnRead are separate, and nothing
        /// here ties them together.
        /// </summary>
        private static RoutedCommand _groupToRead = new RoutedCommand();
        /// <summary>
        /// 标记为已读
        /// </summary>
        public static RoutedCommand GroupToRead
        {
            get { return HttpGroupCommands._groupToRead; }
        }

        private static RoutedCommand _groupToUnRead = new RoutedCommand();
        /// <summary>
        /// 标记为未读
        /// </summary>
        public static RoutedCommand GroupToUnRead
        {
            get { return HttpGroupCommands._groupToUnRead; }
        }

        private static RoutedCommand _groupDisplay = new RoutedCommand();
        /// <summary>
        /// 单独显示这个群
        /// </summary>
        public static RoutedCommand GroupDisplay
        {
            get { return HttpGroupCommands._groupDisplay; }
        }
    }
}
