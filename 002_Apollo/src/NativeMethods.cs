using System.Runtime.InteropServices;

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
    }
#pragma warning restore SA1300 // Element should begin with upper case letter
}
