using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Apollo.User_Controls
{
    /// <summary>
    /// One toast in the main window's toast area: an icon and a message on a coloured strip. A
    /// click runs the click action and the ✕ the close action; either closes the toast, and so
    /// does the end of its lifetime.
    /// </summary>
    public class ToastNotifyControl : UserControl
    {
        private readonly ToastNotifyAction _onClickAction;
        private readonly ToastNotifyAction _onCloseAction;
        private readonly bool _closeAll;
        private readonly DispatcherTimer _lifetime;

        private readonly Border _strip = new Border
        {
            CornerRadius = new CornerRadius(4),
            Padding = new Thickness(12, 8, 8, 8),
            Margin = new Thickness(8, 8, 8, 0),
            MaxWidth = 400,
            Cursor = Cursors.Hand
        };

        private readonly TextBlock _icon = new TextBlock
        {
            FontSize = 18,
            Margin = new Thickness(0, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Center
        };

        private readonly ContentPresenter _message = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center };

        private object _value;

        /// <param name="closeAfter">Lifetime, after which the toast closes by itself.</param>
        /// <param name="closeAll">When the user closes the toast, its twins close too (see Close).</param>
        public ToastNotifyControl(TimeSpan closeAfter, ToastNotifyAction onClickAction, ToastNotifyAction onCloseAction, bool closeAll)
        {
            _onClickAction = onClickAction;
            _onCloseAction = onCloseAction;
            _closeAll = closeAll;

            var closeButton = new TextBlock { Text = "✕", Margin = new Thickness(12, 0, 0, 0) };
            DockPanel.SetDock(_icon, Dock.Left);
            DockPanel.SetDock(closeButton, Dock.Right);
            var panel = new DockPanel();
            panel.Children.Add(_icon);
            panel.Children.Add(closeButton);
            panel.Children.Add(_message);
            _strip.Child = panel;
            Content = _strip;
            Foreground = Brushes.White;

            // Handled here, so the click does not reach the strip and run the click action too.
            closeButton.MouseLeftButtonUp += (s, e) =>
            {
                e.Handled = true;
                _onCloseAction?.Action();
                Close(_closeAll);
            };
            _strip.MouseLeftButtonUp += (s, e) =>
            {
                _onClickAction?.Action();
                Close(_closeAll);
            };

            _lifetime = new DispatcherTimer { Interval = closeAfter };
            _lifetime.Tick += (s, e) => Close(false);
            _lifetime.Start();
        }

        /// <summary>
        /// The message: a string is shown as wrapped text, anything else as it is.
        /// </summary>
        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                _message.Content = value is string text ? new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap } : value;
            }
        }

        /// <summary>
        /// The icon's glyph.
        /// </summary>
        public string IconType
        {
            get => _icon.Text;
            set => _icon.Text = value;
        }

        public Brush Color
        {
            get => _strip.Background;
            set => _strip.Background = value;
        }

        /// <summary>
        /// Takes the toast off the screen. With closeAll, every other toast in the area with the
        /// same icon and message goes too. A toast already closed, or never shown, is left as it is.
        /// </summary>
        public void Close(bool closeAll)
        {
            _lifetime.Stop();
            if (!(Parent is Panel area))
                return;

            if (closeAll)
            {
                foreach (var twin in area.Children.OfType<ToastNotifyControl>()
                             .Where(t => t != this && t.IconType == IconType && Equals(t.Value, Value)).ToList())
                    twin.Close(false);
            }

            area.Children.Remove(this);
        }
    }
}
