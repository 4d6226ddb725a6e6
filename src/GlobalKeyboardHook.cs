/*
 * Installs a low-level keyboard hook for the whole desktop and turns key presses into onKeyDown
 * events. StartHook registers HookCallback, and each callback updates the held Control, Shift and
 * Alt flags from left or right modifier key events. For any other key going down, the callback
 * adds those flags to the key and fires the event only when that combination is in HookedKeys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DorteRo.Util
{
    public static class KeysExtensions
    {
        //the key's text, e.g. "Add, Control"
        public static string ToStr(this Keys key)
        {
            return key.ToString();
        }
    }

    //raises onKeyDown for the hooked keys, with the modifiers held, whichever window has the focus
    public class GlobalKeyboardHook
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public List<Keys> HookedKeys = new List<Keys>();
        public event KeyEventHandler onKeyDown;

        //kept in a field so that the delegate is not collected while the hook holds it
        private HookProc m_HookProc;
        private IntPtr m_hHook = IntPtr.Zero;
        private Keys m_Modifiers = Keys.None;

        public void StartHook()
        {
            m_HookProc = HookCallback;
            m_hHook = SetWindowsHookEx(WH_KEYBOARD_LL, m_HookProc, IntPtr.Zero, 0);
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative nCode means the message must be passed on without being processed.
            if (nCode >= 0)
            {
                // The first 32-bit field of the low-level keyboard data is the virtual-key code,
                // which the Keys values match.
                Keys key = (Keys)Marshal.ReadInt32(lParam);
                bool down = wParam == (IntPtr)WM_KEYDOWN || wParam == (IntPtr)WM_SYSKEYDOWN;
                Keys modifier = ModifierOf(key);
                if (modifier != Keys.None)
                {
                    // Key-up removes the flag. For example, LControlKey down and then Add down
                    // gives Add | Control, which matches an entry added as Keys.Add |
                    // Keys.Control.
                    m_Modifiers = down ? m_Modifiers | modifier : m_Modifiers & ~modifier;
                }
                else if (down && HookedKeys.Contains(key | m_Modifiers) && onKeyDown != null)
                {
                    onKeyDown(this, new KeyEventArgs(key | m_Modifiers));
                }
            }
            // This runs for every message, handled or not, so later hooks and the focused window
            // still receive the key.
            return CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }

        private static Keys ModifierOf(Keys key)
        {
            switch (key)
            {
                case Keys.LControlKey:
                case Keys.RControlKey:
                    return Keys.Control;
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                    return Keys.Shift;
                case Keys.LMenu:
                case Keys.RMenu:
                    return Keys.Alt;
            }
            return Keys.None;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
    }
}
