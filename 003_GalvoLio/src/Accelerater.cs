/*
 * A text box that records a keyboard shortcut instead of accepting typed text. Key-down replaces
 * the held Ctrl, Alt and Shift flags and the non-modifier key. Key-up clears released modifiers
 * while no main key is set. MakeText then turns the flags and key into display text.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GalvoLio
{
    public class Accelerater : TextBox
    {
        public Accelerater()
            : base()
        {
            Key = Key.None;
            MakeText();
        }
        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Marking the event handled stops the TextBox from inserting the typed character, so
            // the text only ever comes from MakeText.
            e.Handled = true;
            ClearKeys();
            this.IsAlt = ((Keyboard.Modifiers & ModifierKeys.Alt) == 0) ? false : true;
            this.IsShift = ((Keyboard.Modifiers & ModifierKeys.Shift) == 0) ? false : true;
            this.IsCtrl = ((Keyboard.Modifiers & ModifierKeys.Control) == 0) ? false : true;
            // When Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            // Otherwise SystemKey is None and e.Key holds the key.
            if (e.Key == Key.System)
            {
                if (IsValidKey(e.SystemKey))
                    this.Key = e.SystemKey;
            }
            if (e.SystemKey == Key.None)
            {
                if (IsValidKey(e.Key))
                    this.Key = e.Key;
            }
            MakeText();
        }

        /// <summary>
        /// A modifier on its own is rejected, so pressing just Ctrl shows "Ctrl+" and leaves Key as
        /// None.
        /// </summary>
        private bool IsValidKey(Key key)
        {
            if (key == Key.LeftCtrl || key == Key.RightCtrl
                || key == Key.LeftShift || key == Key.RightShift
                || key == Key.LeftAlt || key == Key.RightAlt)
            {
                return false;
            }
            return true;
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            e.Handled = true;
            // Only while no main key is captured do released modifiers drop out of the display, so
            // a partial combination shrinks as keys are let go.
            if (Key == Key.None)
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                    this.IsAlt = false;
                if (e.Key == Key.System)
                {
                    if (e.SystemKey == Key.LeftShift || e.SystemKey == Key.RightShift)
                        this.IsShift = false;
                    if (e.SystemKey == Key.LeftCtrl || e.SystemKey == Key.RightCtrl)
                        this.IsCtrl = false;
                }
                if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                    this.IsShift = false;
                if (e.Key == Key.RightCtrl || e.Key == Key.LeftCtrl)
                    this.IsCtrl = false;
            }
            // Releasing the captured key with no modifier held forces Ctrl and Alt on. For
            // example, pressing F5 alone shows "F5", and releasing it shows "Ctrl+Alt+F5".
            if (e.Key == Key && !IsAlt && !IsCtrl && !IsShift)
            {
                IsAlt = true;
                IsCtrl = true;
            }
            MakeText();
            e.Handled = true;
        }

        public bool IsAlt { get; set; }
        public bool IsCtrl { get; set; }
        public bool IsShift { get; set; }
        public Key Key { get; set; }

        public void MakeText()
        {
            string s = "";
            if (IsCtrl == true)
                s += "Ctrl+";
            if (IsAlt == true)
                s += "Alt+";
            if (IsShift == true)
                s += "Shift+";
            if (Key != Key.None)
                s += Key.ToString();
            // With no modifier and no key, a fixed placeholder is shown instead of empty text.
            if (s == "")
                s = "无";
            this.Text = s;
            this.CaretIndex = Text.Length;
        }

        private void ClearKeys()
        {
            IsAlt = false;
            IsCtrl = false;
            IsShift = false;
            Key = Key.None;
        }
    }
}
