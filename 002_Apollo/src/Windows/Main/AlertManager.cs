/*
 * Shows modal-style alerts over the main window. Each convenience overload wraps its button names
 * and callbacks into an AlertAction array and forwards to the overload taking an action list. That
 * overload disables the main window's screen presenter grid, builds an AlertControl and adds it to
 * the alert area grid. Callbacks may be synchronous or Task-returning, and each can choose whether
 * the alert closes itself after it runs.
 */
using Apollo.User_Controls;
using Apollo.Windows.Main;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Apollo.Windows.Main
{
    public static class AlertManager
    {
        /// <summary>
        /// Resolved through App.GetMainWindow on every access rather than cached, so each alert
        /// goes to whatever window that call returns at that moment.
        /// </summary>
        private static MainWindow MainWindow => App.GetMainWindow();

        /// <summary>
        /// The kinds of alert callers name in the code argument. None carries a code of its own,
        /// so each is 0 and shows no code.
        /// </summary>
        public static class AlertType
        {
            public const int Information = 0, Question = 0, Warning = 0, Error = 0, Panel = 0, DarkPanelError = 0, DarkPanelWarning = 0;
            public const int Custom = 0, NowDelete = 0, WarningClose = 0;
        }

        /// <summary>
        /// Two-button form with Task-returning callbacks; the negative action is placed first in
        /// the array and the positive second, and the created control is not returned.
        /// </summary>
        public static void ShowAlert(int code, string headerText, Object details, string negativeActionName, string positiveActionName, Func<AlertControl, Task> negativeAction, Func<AlertControl, Task> positiveAction, bool autoCloseAfterPositiveAction = true, bool autoCloseAfterNegativeAction = true)
        {
            ShowAlert(code, headerText, details, new[]
            {
                new AlertAction(negativeActionName, negativeAction, autoCloseAfterNegativeAction),
                new AlertAction(positiveActionName, positiveAction, autoCloseAfterPositiveAction)
                    }, 500);
        }

        /// <summary>
        /// Synchronous two-button form; unlike the Task-returning form it also forwards footer
        /// content.
        /// </summary>
        public static void ShowAlert(int code, string headerText, Object details, string negativeActionName, string positiveActionName, Action<AlertControl> negativeAction, Action<AlertControl> positiveAction, bool autoCloseAfterPositiveAction = true, bool autoCloseAfterNegativeAction = true, object footerContent = null)
        {
            ShowAlert(code, headerText, details, new[]
            {
                new AlertAction(negativeActionName, negativeAction, autoCloseAfterNegativeAction),
                new AlertAction(positiveActionName, positiveAction, autoCloseAfterPositiveAction)
                    }, 500, footerContent);
        }

        /// <summary>
        /// Single-button form with a Task-returning callback; the created control is discarded.
        /// </summary>
        public static void ShowAlert(int code, string headerText, Object details, string actionName, Func<AlertControl, Task> action, bool autoCloseAfterAction = true, object footerContent = null)
        {
            ShowAlert(code, headerText, details, new[]
            {
                new AlertAction(actionName, action, autoCloseAfterAction),
                    }, 500, footerContent);
        }

        /// <summary>
        /// Single-button form with a synchronous callback that returns the control so the caller
        /// can keep a handle to it.
        /// </summary>
        public static AlertControl ShowAlert(int code, string headerText, Object details, string actionName, Action<AlertControl> action, bool autoCloseAfterAction = true, object footerContent = null)
        {
            return ShowAlert(code, headerText, details, new[]
            {
                new AlertAction(actionName, action, autoCloseAfterAction),
                    }, 500, footerContent);
        }

        /// <summary>
        /// Disabling the screen presenter grid stops the screen underneath from taking input while
        /// the alert is up. A positive code is shown with a hash, so 42 becomes "#42", while zero
        /// or a negative code gives an empty string.
        /// </summary>
        public static AlertControl ShowAlert(int code, string headerText, Object details, IEnumerable<AlertAction> actions, double animationSpeed = 500, object footerContent = null)
        {
            MainWindow.ScreenPresenterGrid.IsEnabled = false;
            var alert = new AlertControl(actions)
            {
                Code = code > 0 ? $"#{code}" : "",
                HeaderText = headerText,
                Value = details,
                FooterContent = footerContent,
                Opacity = 1,
            };

            // Adding the control to the alert area grid is what makes it visible.
            MainWindow.AlertAreaGrid.Children.Add(alert);


            return alert;
        }

        /// <summary>
        /// Alert with no buttons, built from an empty action list.
        /// </summary>
        public static AlertControl ShowAlert(int code, string headerText, Object details, object footerContent = null)
        {
            return ShowAlert(code, headerText, details, new List<AlertAction>(0), 500, footerContent);
        }
    }
}
