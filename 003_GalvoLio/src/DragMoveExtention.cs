/*
 * Lets a WPF window be dragged by handing the move to Windows. DragAndMove checks that the left
 * button is down and gets the window's handle. DragAndMoveInner then sends the system move
 * command, with static start and end events raised around that call.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace GalvoLio
{
    /// <summary>
    /// 为窗体拖动提供扩展方法
    /// </summary>
    public static class DragMoveExtention
    {
        #region 常量
        /// <summary>
        /// 移动
        /// </summary>
        public const int SC_MOVE = 0xF012;
        #endregion

        #region API函数
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="hWnd">窗口的句柄</param>
        /// <param name="msg">消息</param>
        /// <param name="wParam">参数1</param>
        /// <param name="lParam">参数2</param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 系统命令
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        
        /// <summary>
        /// 左键弹起
        /// </summary>
        public const int WM_LBUTTONUP = 0x0202;
        #endregion

        #region 公共事件
        /// <summary>
        /// 拖动操作开始
        /// </summary>
        public static event EventHandler DragAndMoveStarted;

        /// <summary>
        /// 拖动操作结束
        /// </summary>
        public static event EventHandler DragAndMoveEnded;
        #endregion

        #region DragAndMove
        /// <summary>
        /// 拖动移动窗体
        /// </summary>
        /// <param name="hwnd">窗口句柄</param>
        private static void DragAndMoveInner(IntPtr hwnd)
        {
            // Both events get the raw window handle, boxed as IntPtr, as sender, not the Window
            // object.
            OnDragAndMoveStarted(hwnd);
            // SendMessage is synchronous: it returns only after the window has handled the system
            // move command, so the next steps run after the move ends.
            SendMessage(hwnd, WM_SYSCOMMAND, (IntPtr)SC_MOVE, IntPtr.Zero);
            // Sends a left-button-up message with zero coordinates to the window once the move has
            // returned.
            SendMessage(hwnd, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
            OnDragAndMoveEnded(hwnd);
        }

        /// <summary>
        /// 引发DragAndMoveStarted事件
        /// </summary>
        /// <param name="sender">对象</param>
        private static void OnDragAndMoveStarted(Object sender)
        {
            // Subscribers are static and apply to every window moved through this class.
            if (DragAndMoveStarted != null)
            {
                DragAndMoveStarted(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 引发DragAndMoveEnded事件
        /// </summary>
        /// <param name="sender">对象</param>
        private static void OnDragAndMoveEnded(Object sender)
        {
            if (DragAndMoveEnded != null)
            {
                DragAndMoveEnded(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 响应窗体的MouseLeftButtonDown，拖动移动该窗体
        /// </summary>
        /// <param name="window">变换的窗体</param>
        public static void DragAndMove(Window window)
        {
            // Does nothing unless the left button is still pressed, for example when called after
            // the button was already released.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // The handle is IntPtr.Zero until the window's native source has been created.
                IntPtr hwnd = new WindowInteropHelper(window).Handle;
                DragAndMoveInner(hwnd);
            }
        }
        #endregion
    }
}
