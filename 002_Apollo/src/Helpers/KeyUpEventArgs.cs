/*
 * Event data that holds the integer code of a released key, fixed at construction.
 */
using System;

namespace Apollo.Helpers
{
    public sealed class KeyUpEventArgs : EventArgs
    {
        public KeyUpEventArgs(int keyCode)
        {
            KeyCode = keyCode;
        }

        public int KeyCode { get; private set; }
    }
}
