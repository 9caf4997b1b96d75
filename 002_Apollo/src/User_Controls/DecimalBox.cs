/*
 * Edits a nullable decimal through two digit-only text boxes, one for the integer part and one for
 * the fraction, with the culture's decimal separator shown between them. Value flows outward
 * through _textBoxes_TextChanged, which parses both boxes on every edit. It flows inward through
 * PropertyChangedCallback, which splits a new Value back into the boxes. Each direction triggers
 * the other, and the equality guard in the Value setter is what ends the cycle. The key handlers
 * move focus between the boxes on arrow, Backspace and separator keys.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Apollo.User_Controls
{
    public sealed class DecimalBox : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal?), typeof(DecimalBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, PropertyChangedCallback));

        public static readonly DependencyProperty RightDigitsProperty =
            DependencyProperty.Register(nameof(RightDigits), typeof(int?), typeof(DecimalBox), new PropertyMetadata(null));

        private static string DecimalSeparator => State.CurrentCultureInfo.NumberFormat.CurrencyDecimalSeparator;

        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set
            {
                // Null and zero stay distinct through the HasValue check. An equal value returns
                // without SetValue, so when the callback rewrites the text, TextChanged fires
                // again, re-parses the same number and stops here.
                if (Value.GetValueOrDefault() == value.GetValueOrDefault() && Value.HasValue == value.HasValue)
                    return;
                SetValue(ValueProperty, value);
            }
        }

        public int? RightDigits
        {
            get { return (int?)GetValue(RightDigitsProperty); }
            set { SetValue(RightDigitsProperty, value); }
        }

        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var view = (DecimalBox)dependencyObject;
            if (view.Value is null)
            {
                // The handlers are detached while clearing. Otherwise, clearing the left box while
                // the right still held "5" would parse to 0.5 and set Value back to a non-null
                // value.
                view._leftDigit.TextChanged -= view._textBoxes_TextChanged;
                view._rightDigit.TextChanged -= view._textBoxes_TextChanged;
                view._leftDigit.Text = string.Empty;
                view._rightDigit.Text = string.Empty;
                view._leftDigit.TextChanged += view._textBoxes_TextChanged;
                view._rightDigit.TextChanged += view._textBoxes_TextChanged;
                return;
            }
            // The fraction width defaults to two places and also caps how many fraction digits can
            // be typed.
            var digit = view.RightDigits ?? 2;

            view._rightDigit.MaxLength = digit;

            var value = view.Value.Value;
            var trunc = decimal.Truncate(value);
            // The fraction magnitude is scaled by 10^digit, truncated and padded to digit places.
            // For 3.5 with digit 2: fraction 0.5 * 10^2 = 50, giving "50".
            var fractionalPart = decimal.Truncate(Math.Abs(value - trunc) * (decimal)Math.Pow(10, digit)).ToString(String.Join("", Enumerable.Repeat("0", digit)));

            // The integer part is formatted with the invariant culture, so it never carries group
            // separators.
            view._leftDigit.Text = trunc.ToString(CultureInfo.InvariantCulture);
            // A zero fraction shows as the placeholder "0". Otherwise trailing zeros are dropped
            // and leading ones kept, so 3.05 shows "05" and 3.50 shows "5". Extra digits are
            // truncated, not rounded: 3.129 with two places shows "12".
            view._rightDigit.Text = fractionalPart == String.Join("", Enumerable.Repeat("0", digit)) ? "0" : fractionalPart.TrimEnd('0');
        }

        private readonly AutoSelectTextBox _leftDigit;
        private readonly AutoSelectTextBox _rightDigit;

        public DecimalBox()
        {
            var root = new Grid();

            root.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            root.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto, MinWidth = 35 });

            // The names let the shared key and text handlers tell the two boxes apart; MaxLength
            // 14 bounds the number of integer digits.
            root.Children.Add(_leftDigit = new AutoSelectTextBox() { Name = "_leftDigit", MaxLength = 14, TextAlignment = TextAlignment.Right, AutoSelectBehavior = AutoSelectBehavior.OnFocus });
            Grid.SetColumn(_leftDigit, 0);

            var decimalSeparatorTB = new TextBlock { Text = DecimalSeparator };
            root.Children.Add(decimalSeparatorTB);
            Grid.SetColumn(decimalSeparatorTB, 1);

            root.Children.Add(_rightDigit = new AutoSelectTextBox() { Name = "_rightDigit", AutoSelectBehavior = AutoSelectBehavior.OnFocus });
            Grid.SetColumn(_rightDigit, 2);

            _leftDigit.TextChanged += _textBoxes_TextChanged;
            _rightDigit.TextChanged += _textBoxes_TextChanged;

            _leftDigit.KeyUp += _textBoxes_KeyUp;
            _rightDigit.KeyUp += _textBoxes_KeyUp;

            _leftDigit.PreviewKeyDown += _textBoxes_KeyDown;
            _rightDigit.PreviewKeyDown += _textBoxes_KeyDown;

            Content = root;
        }

        private void _textBoxes_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox view)) return;

            // As a PreviewKeyDown handler, this runs before the text box applies the key, and
            // marking the key handled suppresses the default caret move or deletion.
            if (view.Name == "_rightDigit" && view.CaretIndex == 0 && e.Key == Key.Left)
            {
                _leftDigit.Focus();
                _leftDigit.CaretIndex = _leftDigit.Text.Length;

                if (_rightDigit.Text == "0") _rightDigit.SelectAll();
                e.Handled = true;
            }
            else if (view.Name == "_rightDigit" && view.CaretIndex == 1 && e.Key == Key.Back)
            {
                // Backspace with the caret after the first fraction digit replaces the whole
                // fraction with the selected placeholder "0".
                _rightDigit.Text = "0";
                _rightDigit.SelectAll();
                e.Handled = true;
            }
            else if (view.Name == "_leftDigit" && view.CaretIndex == view.Text.Length && e.Key == Key.Right)
            {
                _rightDigit.Focus();
                _rightDigit.CaretIndex = 0;
                if (_rightDigit.Text == "0")
                    _rightDigit.SelectAll();
                e.Handled = true;
            }
        }

        private void _textBoxes_KeyUp(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox view)) return;

            if (view.Name == "_leftDigit")
            {
                // . or Decimal
                if (e.Key == Key.OemComma || e.Key == Key.OemPeriod || e.Key == Key.Decimal)
                {
                    // KeyUp comes after the character has been inserted, so a separator typed here
                    // is removed by the digit filter in _textBoxes_TextChanged; this branch only
                    // moves focus to the fraction box.
                    _rightDigit.Focus();
                    e.Handled = true;
                    return;
                }
            }

            if (view.Name == "_rightDigit" && view.Text.Length == 0 && e.Key == Key.Back)
            {
                _leftDigit.Focus();
                e.Handled = true;
                return;
            }

            if (Keyboard.GetKeyStates(Key.LeftShift) != KeyStates.None || Keyboard.GetKeyStates(Key.RightShift) != KeyStates.None)
            {
                e.Handled = true;
                return;
            }


            // Digits and Backspace pass through unhandled, and every other KeyUp is marked handled
            // below; non-digit characters themselves are removed in _textBoxes_TextChanged.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.Back)
            {
                return;
            }


            e.Handled = true;
        }

        private void _textBoxes_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox view)) return;

            if (!string.IsNullOrEmpty(view.Text) && !view.Text.All(char.IsDigit))
            {
                // The caret steps back one place for the removed character, so "12a" with the
                // caret at 3 becomes "12" with the caret at 2. Setting Text raises TextChanged
                // again, and that second pass parses the cleaned text.
                var index = view.CaretIndex - 1;
                view.Text = string.Concat(view.Text.Where(char.IsDigit));
                view.CaretIndex = index;
                return;
            }
            if (view.Name == "_rightDigit" && view.Text == "0")
                view.CaretIndex = view.Text.Length;
            if (view.Name == "_leftDigit" && view.Text == "0")
                view.SelectAll();

            // The fraction text is read as the digits after the separator, so "05" gives 5 / 10^2
            // = 0.05. An empty side counts as 0 when the other side has text, so Value is null
            // only when both boxes are empty; "3" and "5" give 3.5.
            decimal? rightValue = _rightDigit.Text.Length > 0 ? decimal.Parse(_rightDigit.Text) / (decimal)Math.Pow(10, _rightDigit.Text.Length) : _leftDigit.Text.Length > 0 ? 0m : (decimal?)null;
            decimal? leftValue = _leftDigit.Text.Length > 0 ? decimal.Parse(_leftDigit.Text) : rightValue.HasValue ? 0m : (decimal?)null;
            Value = leftValue + rightValue;
        }
    }
}
