/*
 * Registers one system-wide hot key for this window, built from a copied AclData key plus Alt,
 * Ctrl and Shift flags. Each time Windows reports that key, it flips
 * MainDataClass.MainData.SettingConfig.ShowSubTitle. OnSourceInitialized runs once the window's
 * native handle exists; it hooks WndProc into the message loop and does the first registration.
 * UpdateHotKey later compares the copy with SubTitleConfig.Instance.Accelerater and, when they
 * differ, takes the new settings, unregisters the old key and registers again. Both paths use the
 * same fixed id, so this code leaves at most one hot key registered.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using MoreFoundClass.Data;

namespace GalvoLio.SubTitle
{
    /// <summary>
    /// HotkeyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HotKeyWindow : Window
    {
        /// <summary>
        /// This is a private copy of the settings, so later changes to the source object reach this
        /// window only through UpdateHotKey's comparison.
        /// </summary>
        private AclData data;

        private static readonly int WM_HOTKEY = 0x0312;
        /// <summary>
        /// Each modifier is a separate bit, so the additions below equal a bitwise OR; for example,
        /// Ctrl+Shift gives 0x0006.
        /// </summary>
        private static readonly uint MOD_ALT = 0x0001;
        private static readonly uint MOD_CTRL = 0x0002;
        private static readonly uint MOD_SHIFT = 0x0004;
        /// <summary>
        /// Counts received hot-key messages; its only use is the window Title.
        /// </summary>
        private int index = 0;

        /// <summary>
        /// The keys A–Z and 0–9; their Win32 virtual-key codes equal the uppercase ASCII codes, for
        /// example Key.A maps to 0x41. Other keys go through KeyInterop.
        /// </summary>
        private static Hashtable key2VirtKey = new Hashtable();

        static HotKeyWindow()
        {
            key2VirtKey[Key.A] = 0x41;
            key2VirtKey[Key.B] = 0x42;
            key2VirtKey[Key.C] = 0x43;
            key2VirtKey[Key.D] = 0x44;
            key2VirtKey[Key.E] = 0x45;
            key2VirtKey[Key.F] = 0x46;
            key2VirtKey[Key.G] = 0x47;
            key2VirtKey[Key.H] = 0x48;
            key2VirtKey[Key.I] = 0x49;
            key2VirtKey[Key.J] = 0x4A;
            key2VirtKey[Key.K] = 0x4B;
            key2VirtKey[Key.L] = 0x4C;
            key2VirtKey[Key.M] = 0x4D;
            key2VirtKey[Key.N] = 0x4E;
            key2VirtKey[Key.O] = 0x4F;
            key2VirtKey[Key.P] = 0x50;
            key2VirtKey[Key.Q] = 0x51;
            key2VirtKey[Key.R] = 0x52;
            key2VirtKey[Key.S] = 0x53;
            key2VirtKey[Key.T] = 0x54;
            key2VirtKey[Key.U] = 0x55;
            key2VirtKey[Key.V] = 0x56;
            key2VirtKey[Key.W] = 0x57;
            key2VirtKey[Key.X] = 0x58;
            key2VirtKey[Key.Y] = 0x59;
            key2VirtKey[Key.Z] = 0x5A;
            key2VirtKey[Key.D0] = 0x30;
            key2VirtKey[Key.D1] = 0x31;
            key2VirtKey[Key.D2] = 0x32;
            key2VirtKey[Key.D3] = 0x33;
            key2VirtKey[Key.D4] = 0x34;
            key2VirtKey[Key.D5] = 0x35;
            key2VirtKey[Key.D6] = 0x36;
            key2VirtKey[Key.D7] = 0x37;
            key2VirtKey[Key.D8] = 0x38;
            key2VirtKey[Key.D9] = 0x39;
        }

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, int vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// The parameter shadows the field, so the clone copies from the caller's object into a new
        /// one. Any exception is logged and not rethrown, so the window is still built.
        /// </summary>
        public HotKeyWindow(AclData data)
        {
            try
            {
                InitializeComponent();

                this.data = new AclData();
                data.ClonePropertiesTo(this.data);
            }
            catch (Exception e)
            {
                MFLogWriter.Instance.WriteLog(e);
            }
        }

        public void UpdateHotKey()
        {
            // The check relies on AclData.Equals; when nothing differs, the method returns without
            // unregistering or re-registering.
            if (data.Equals(SubTitleConfig.Instance.Accelerater))
            {
                return;
            }
            SubTitleConfig.Instance.Accelerater.ClonePropertiesTo(data);

            PresentationSource.FromVisual(this);

            // The old combination is released before the check below, so a new key of Key.None
            // leaves no hot key registered.
            UnregisterHotKey(
                new WindowInteropHelper(this).Handle,
                49138);

            if (data.Key != Key.None)
            {
                uint mode = 0;
                if (data.IsAlt)
                {
                    mode += MOD_ALT;
                }
                if (data.IsCtrl)
                {
                    mode += MOD_CTRL;
                }
                if (data.IsShift)
                {
                    mode += MOD_SHIFT;
                }
                bool result = RegisterHotKey(
                    new WindowInteropHelper(this).Handle,
                    49138,
                    mode,
                    (int)(key2VirtKey[data.Key] ?? KeyInterop.VirtualKeyFromKey(data.Key)));
                if (result == false)
                {
                    MessageBox.Show("注册快捷键失败!");
                }
            }
        }

        /// <summary>
        /// RegisterHotKey needs the native handle, which first exists here, so the first
        /// registration happens in this override and not in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            PresentationSource source = PresentationSource.FromVisual(this);
            HwndSource hwndSource = source as HwndSource;

            if (hwndSource != null)
            {
                hwndSource.AddHook(new HwndSourceHook(WndProc));
            }

            if (data.Key != Key.None)
            {
                uint mode = 0;
                if (data.IsAlt)
                {
                    mode += MOD_ALT;
                }
                if (data.IsCtrl)
                {
                    mode += MOD_CTRL;
                }
                if (data.IsShift)
                {
                    mode += MOD_SHIFT;
                }
                RegisterHotKey(
                    new WindowInteropHelper(this).Handle,
                    49138,
                    mode,
                    (int)(key2VirtKey[data.Key] ?? KeyInterop.VirtualKeyFromKey(data.Key)));
            }
        }

        /// <summary>
        /// Every window message passes through this hook, and only WM_HOTKEY is acted on. This
        /// window registers just one id, so wParam is not inspected.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY)
            {
                // The Title shows the count before it is incremented, so the first hot key sets it
                // to "0".
                Title = index.ToString();
                index++;
                MainDataClass.MainData.SettingConfig.ShowSubTitle = !MainDataClass.MainData.SettingConfig.ShowSubTitle;
                // Setting handled stops other hooks and the window from processing this message
                // further.
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
