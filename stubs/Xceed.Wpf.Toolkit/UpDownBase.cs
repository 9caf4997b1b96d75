// Stand-in for the Extended WPF Toolkit's UpDownBase<T> (Xceed.Wpf.Toolkit.Primitives), which
// NuGet does not serve here. Only what 002_Apollo uses through DateTimePicker: Value (and
// ValueProperty, which callers bind), Minimum, Maximum, AllowSpin, ShowButtonSpinner and
// TextAlignment. Built from a plain TextBox and two RepeatButtons; a subclass says how a value
// is written, read back and stepped.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public abstract class UpDownBase<T> : ContentControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(T), typeof(UpDownBase<T>),
                new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((UpDownBase<T>)d).ShowValue(),
                    (d, v) => ((UpDownBase<T>)d).Clamp((T)v)));

        private readonly StackPanel _spinner;
        private T _minimum;
        private T _maximum;

        protected UpDownBase()
        {
            IsTabStop = false;

            var up = new RepeatButton { Content = "▴", Focusable = false, Padding = new Thickness(3, 0, 3, 0) };
            var down = new RepeatButton { Content = "▾", Focusable = false, Padding = new Thickness(3, 0, 3, 0) };
            up.Click += (s, e) => Spin(1);
            down.Click += (s, e) => Spin(-1);
            _spinner = new StackPanel { Children = { up, down } };
            DockPanel.SetDock(_spinner, Dock.Right);

            TextBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter) CommitText();
                if (!AllowSpin || (e.Key != Key.Up && e.Key != Key.Down)) return;
                Spin(e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            };
            TextBox.MouseWheel += (s, e) =>
            {
                if (!AllowSpin || !TextBox.IsKeyboardFocusWithin) return;
                Spin(e.Delta > 0 ? 1 : -1);
                e.Handled = true;
            };
            TextBox.LostKeyboardFocus += (s, e) => CommitText();

            Root = new DockPanel { Children = { _spinner, TextBox } };
            Content = Root;
        }

        /// <summary>The box the value is shown and typed in.</summary>
        protected TextBox TextBox { get; } = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        /// <summary>Holds the parts; the text box fills what the docked parts leave.</summary>
        protected DockPanel Root { get; }

        public T Value
        {
            get => (T)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public T Minimum
        {
            get => _minimum;
            set
            {
                _minimum = value;
                CoerceValue(ValueProperty);
            }
        }

        public T Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                CoerceValue(ValueProperty);
            }
        }

        /// <summary>Whether the arrow keys, the mouse wheel and the spinner buttons step the value.</summary>
        public bool AllowSpin { get; set; } = true;

        public bool ShowButtonSpinner
        {
            get => _spinner.Visibility == Visibility.Visible;
            set => _spinner.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public TextAlignment TextAlignment
        {
            get => TextBox.TextAlignment;
            set => TextBox.TextAlignment = value;
        }

        protected abstract string FormatValue(T value);

        /// <summary>False when the text is not a value; the shown text then goes back to Value.</summary>
        protected abstract bool TryParseText(string text, out T value);

        /// <summary>The value one step up (+1) or down (-1) from Value.</summary>
        protected abstract T Step(int direction);

        protected virtual void ShowValue() => TextBox.Text = FormatValue(Value);

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (Equals(e.NewFocus, this)) TextBox.Focus();
        }

        private void CommitText()
        {
            if (TryParseText(TextBox.Text, out var value)) Value = value;
            ShowValue();
        }

        private void Spin(int direction)
        {
            if (!AllowSpin) return;
            CommitText();
            Value = Step(direction);
        }

        private T Clamp(T value)
        {
            if (value == null) return value;
            if (_minimum != null && Comparer<T>.Default.Compare(value, _minimum) < 0) return _minimum;
            if (_maximum != null && Comparer<T>.Default.Compare(value, _maximum) > 0) return _maximum;
            return value;
        }
    }
}
