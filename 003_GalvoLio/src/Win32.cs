/*
 * Declares two user32 functions through P/Invoke, one mapping client coordinates to screen
 * coordinates and one moving or resizing a window, plus the POINT struct they use.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;


internal static class Win32
{
    [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
    internal static extern bool ClientToScreen(
         IntPtr hWnd,
         ref POINT lpPoint);

    [DllImport("user32.dll", EntryPoint = "MoveWindow")]
    internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }

        public POINT(System.Windows.Point pt)
        {
            // Convert.ToInt32 rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
            X = Convert.ToInt32(pt.X);
            Y = Convert.ToInt32(pt.Y);
        }
    }


}
