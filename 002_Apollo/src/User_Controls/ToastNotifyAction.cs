/*
 * Holds a callback to run as a toast notification's action.
 */
using System;

namespace Apollo.User_Controls
{
    public class ToastNotifyAction
    {
        public ToastNotifyAction(System.Action action)
        {
            Action = action;
        }

        public Action Action { get; }
    }
}
