/*
 * Lets a WPF window be dragged by handing the move to Windows itself. When the left mouse button
 * is held, it sends the window a system-move command and raises start and end events around that
 * call. SendMessage does not return until the move loop ends, so the end event fires once the user
 * lets go. The two events are backed by private delegate fields that are combined and removed by
 * hand.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;

namespace GalvoLio.SubTitle
{
    public class DragMoveExtention
    {
        public const int SC_MOVE = 0xF012;
        public const int WM_SYSCOMMAND = 0x112;
        public const int WM_LBUTTONUP = 0x202;

        #region 事件接口定义

        private EventHandler DragAndMoveEnd;//拖动事件结束
        private EventHandler DragAndMoveStart;//拖动事件开始

        public event EventHandler DragAndMoveStarted
        {
            add { this.DragAndMoveStart = (EventHandler)Delegate.Combine(this.DragAndMoveStart, value); }
            remove { this.DragAndMoveStart = (EventHandler)Delegate.Remove(this.DragAndMoveStart, value); }
        }
        
        public event EventHandler DragAndMoveEnded
        {
            add { this.DragAndMoveEnd = (EventHandler)Delegate.Combine(this.DragAndMoveEnd, value); }
            remove { this.DragAndMoveEnd = (EventHandler)Delegate.Remove(this.DragAndMoveEnd, value); }
        }
        #endregion
        #region dllimport 声明
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        #endregion

        private void DragAndMoveInner(IntPtr hwnd)
        {
            // Both events receive the native window handle as sender, not the WPF Window.
            OnDragAndMoveStarted(hwnd);//触发事件拖动开始
            SendMessage(hwnd, WM_SYSCOMMAND, (IntPtr)SC_MOVE, IntPtr.Zero);
            SendMessage(hwnd, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
            OnDragAndMoveEnded(hwnd);//触发事件拖动结束
        }
        private void OnDragAndMoveStarted(object sender)
        {
            if (DragAndMoveStart != null)
                DragAndMoveStart(sender, EventArgs.Empty);
        }

        private void OnDragAndMoveEnded(object sender)
        {
            if (DragAndMoveEnd != null)
                DragAndMoveEnd(sender, EventArgs.Empty);
        }

        public void DragAndMove(Window window)
        {
            // Without a pressed left button, nothing is sent and neither event is raised.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                //获取窗口句柄
                IntPtr hwnd = new WindowInteropHelper(window).Handle;
                DragAndMoveInner(hwnd);
            }
        }
    }
}
