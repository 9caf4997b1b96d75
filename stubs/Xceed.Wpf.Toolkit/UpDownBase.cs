// Stand-in for the Extended WPF Toolkit's UpDownBase<T> (Xceed.Wpf.Toolkit.Primitives), which
// NuGet does not serve here. Only what 002_Apollo uses through DateTimePicker: Value (and
// ValueProperty, which callers bind), Minimum, Maximum, AllowSpin, ShowButtonSpinner and
// TextAlignment. Every picker the program makes turns spinning off, so AllowSpin and
// ShowButtonSpinner are only kept. Built from a plain TextBox; a subclass says how a value is
// written and read back.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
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

        private T _minimum;
        private T _maximum;

        protected UpDownBase()
        {
            IsTabStop = false;

            TextBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter) CommitText();
            };
            TextBox.LostKeyboardFocus += (s, e) => CommitText();

            Root = new DockPanel { Children = { TextBox } };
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

        public bool AllowSpin { get; set; }

        public bool ShowButtonSpinner { get; set; }

        public TextAlignment TextAlignment
        {
            get => TextBox.TextAlignment;
            set => TextBox.TextAlignment = value;
        }

        protected abstract string FormatValue(T value);

        /// <summary>False when the text is not a value; the shown text then goes back to Value.</summary>
        protected abstract bool TryParseText(string text, out T value);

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

        private T Clamp(T value)
        {
            if (value == null) return value;
            if (_minimum != null && Comparer<T>.Default.Compare(value, _minimum) < 0) return _minimum;
            if (_maximum != null && Comparer<T>.Default.Compare(value, _maximum) > 0) return _maximum;
            return value;
        }
    }
}
