/*
 * Provides an attached property that, when set true on a Window, delays its closing until the
 * application-wide "OnUnloaded1" storyboard has played. On the first Closing, the handler cancels
 * the close, marks the window in a table, starts the storyboard and queues the window.
 * board_Completed then dequeues the oldest window and calls Close again. That second Closing finds
 * the mark, removes it and lets the close go through. Setting the property back to false detaches
 * the Closing handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace GalvoLio
{
    /// <summary>
    /// 关闭动画
    /// </summary>
    public class CloseAnimation
    {
        /// <summary>
        /// Defaults to false, so a window that never sets it closes without animation.
        /// </summary>
        public static readonly DependencyProperty CloseAniProperty =
            DependencyProperty.RegisterAttached("CloseAni", typeof(bool),
            typeof(CloseAnimation), new PropertyMetadata(false, PropertyChanged));

        /// <summary>
        /// Windows whose fade is playing, in the order they began. Every fade is the same
        /// storyboard, so they complete in that order too.
        /// </summary>
        static Queue<Window> closeWindows = new Queue<Window>();
        /// <summary>
        /// Only a window's presence as a key matters; the stored value is never read.
        /// </summary>
        static Hashtable table = new Hashtable();

        private static void PropertyChanged(DependencyObject ob, DependencyPropertyChangedEventArgs e)
        {
            Window win = ob as Window;
            if (win == null)
                return;

            // A WPF property-changed callback runs only when the value really changes, so setting
            // true again does not attach the handler a second time.
            if ((bool)e.NewValue)
            {
                win.Closing += new CancelEventHandler(win_Closing);
            }
            else
            {
                win.Closing -= new CancelEventHandler(win_Closing);
            }
        }
        
        /// <summary>
        /// 设置是否使用关闭动画
        /// </summary>
        public static void SetCloseAni(UIElement element, bool value)
        {
            element.SetValue(CloseAniProperty, value);
        }

        /// <summary>
        /// 获取是否使用关闭动画
        /// </summary>
        public static bool GetCloseAni(UIElement element)
        {
            return (bool)element.GetValue(CloseAniProperty);
        }

        private static void win_Closing(object sender, CancelEventArgs e)
        {
            Window win = sender as Window;
            if (win == null)
                return;

            if (table.Contains(sender))
            {
                table.Remove(sender);
                return;
            }

            // If the resource is missing or is not a Storyboard, nothing is cancelled and the
            // window closes at once.
            Storyboard story = Application.Current.Resources["OnUnloaded1"] as Storyboard;
            if (story != null)
            {
                table.Add(sender, 1);
                e.Cancel = true;
                win.BeginStoryboard(story);
                // board_Completed must be attached to the storyboard's Completed event to finish
                // the close.
                closeWindows.Enqueue(win);
            }
        }

        public static void board_Completed(object sender, EventArgs e)
        {
            // With no window waiting, Dequeue would throw, so a Completed event is ignored when
            // the queue is empty.
            if (closeWindows.Count != 0)
            {
                closeWindows.Dequeue().Close();
            }
        }
    }
}
