/*
 * Builds an alert overlay whose buttons come from a list of AlertAction values and whose header,
 * code, value and footer are bound to the control itself. Each button disables the whole alert
 * while its action runs, then either closes the alert or re-enables it. Closing removes the
 * control from the main window's alert area and re-enables the main screen grid. The property
 * setters raise PropertyChanged so the bindings refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Annotations;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Pairs a button label with either an awaited action or a plain one. Each constructor fills
    /// one and leaves the other null. A default-constructed value has both null, so its button only
    /// closes or re-enables the alert.
    /// </summary>
    public struct AlertAction
    {
        public AlertAction(string name, Func<AlertControl, System.Threading.Tasks.Task> action, bool closeAfterAction = true)
        {
            Name = name;
            Action = action;
            SAction = null;
            CloseAfterAction = closeAfterAction;
        }

        public AlertAction(string name, Action<AlertControl> action, bool closeAfterAction = true)
        {
            Name = name;
            SAction = action;
            Action = null;
            CloseAfterAction = closeAfterAction;
        }

        public Func<AlertControl, System.Threading.Tasks.Task> Action { get; private set; }
        public string Name { get; private set; }

        public Action<AlertControl> SAction { get; private set; }
        public bool CloseAfterAction { get; private set; }
    }

    public partial class AlertControl : INotifyPropertyChanged
    {
        private string _code;
        private string _headerText;
        private object _value;
        private object _footerContent;

        /// <summary>
        /// actions is enumerated once, here, and buttons are added to the panel in the order given.
        /// </summary>
        public AlertControl(IEnumerable<AlertAction> actions)
        {
            InitializeComponent();
            foreach (var action in actions)
            {
                var actionButton = new Button {Style = Application.Current.Resources["FlatButton"] as Style, Content = action.Name};
                // Each handler captures its own loop copy of action. If the action throws, the
                // lines after it do not run and the control stays disabled.
                actionButton.Click += async (s, e) =>
                {
                    //Prevent the user from doing anything
                    IsEnabled = false;
                    //Do the action
                    if (action.Action != null)
                    {
                        await action.Action(this);
                    }
                    else if (action.SAction != null)
                    {
                        action.SAction(this);
                    }

                    //Check if we should close the alert
                    if (action.CloseAfterAction)
                    {
                        Close();
                    } else
                    {
                        IsEnabled = true;
                    }
                };

                ActionPanel.Children.Add(actionButton);
            }

            // Runs on every Loaded event. When Value holds a string, focus moves to the last
            // focusable element inside the alert; any other value sends it to the first.
            Loaded += (s, e) =>
            {
                if (_value is string)
                {
                    MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                }
                else
                {
                    MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
            };
            // Makes the control its own binding source, so XAML bindings to HeaderText, Code,
            // Value and FooterContent resolve against these properties.
            DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string HeaderText
        {
            get => _headerText;
            [UsedImplicitly]
            set
            {
                _headerText = value;
                OnPropertyChanged();
            }
        }

        public string Code { get => _code;
            [UsedImplicitly]
            set
            {
                _code = value;
                OnPropertyChanged();
            }
        }

        public object Value
        {
            get => _value;
            [UsedImplicitly]
            set
            {
                _value = value;
                OnPropertyChanged();
            }
        }

        public object FooterContent
        {
            get => _footerContent;
            [UsedImplicitly]
            set
            {
                _footerContent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs automatically after a CloseAfterAction action, and actions can also call it because
        /// they receive this control.
        /// </summary>
        public void Close()
        {
            App.GetMainWindow().AlertAreaGrid.Children.Remove(this);
            App.GetMainWindow().ScreenPresenterGrid.IsEnabled = true;
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so the setters
        /// call it with no argument.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
