/*
 * Code-behind for a resource dictionary whose mouse handler lets a templated window be dragged.
 */
using System.Windows;
using System.Windows.Input;

namespace GalvoLio {
    /// <summary>
    /// Window.xaml 的交互逻辑
    /// </summary>
    public partial class WindowThemeResource : ResourceDictionary {
        #region drag and move
        /// <summary>
        /// 窗口拖动和移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragAndMoveWindow(object sender, MouseButtonEventArgs e) {
            // Reaches the window as the Parent of the sender's templated parent; only single
            // clicks start DragMove, so a double click does not begin a drag.
            Window window = (((sender as FrameworkElement).TemplatedParent as FrameworkElement).Parent as Window);

            if (e.ClickCount == 1) {
                window.DragMove();
            }
        }
        #endregion
    }
}
