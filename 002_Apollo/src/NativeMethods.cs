using System;
using System.Runtime.InteropServices;
using Apollo.Helpers;

namespace Apollo
{
#pragma warning disable SA1300 // Element should begin with upper case letter
    internal class NativeMethods
    {
        /// <summary>
        /// Win32 call that moves the cursor to screen coordinates and returns false when it fails.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetCursorPos")]
        public static extern bool SetCursorPos(int x, int y);

        private const int WhKeyboardLl = 13, WmKeyUp = 0x0101, WmSysKeyUp = 0x0105;

        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        // Kept in a field so the collector does not take the callback while the hook holds it.
        private static readonly LowLevelKeyboardProc KeyboardProc = OnKeyboardHook;
        private static IntPtr _keyboardHook;
        private static EventHandler<KeyUpEventArgs> _onKeyDown;

        /// <summary>
        /// Raised with the virtual-key code of every key released anywhere on the desktop; by then
        /// a toggle key's new state can be read. The first handler sets the hook.
        /// </summary>
        public static event EventHandler<KeyUpEventArgs> OnKeyDown
        {
            add
            {
                if (_keyboardHook == IntPtr.Zero)
                    _keyboardHook = SetWindowsHookEx(WhKeyboardLl, KeyboardProc, GetModuleHandle(null), 0);
                _onKeyDown += value;
            }
            remove => _onKeyDown -= value;
        }

        private static IntPtr OnKeyboardHook(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // lParam points to a KBDLLHOOKSTRUCT, whose first field is the virtual-key code.
            if (nCode >= 0 && (wParam == (IntPtr)WmKeyUp || wParam == (IntPtr)WmSysKeyUp))
                _onKeyDown?.Invoke(null, new KeyUpEventArgs(Marshal.ReadInt32(lParam)));
            return CallNextHookEx(_keyboardHook, nCode, wParam, lParam);
        }

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("User32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
    }
#pragma warning restore SA1300 // Element should begin with upper case letter
}
