/*
 * Restricts a TextBox to digits through the IsPositiveIntegerFilter attached property, which
 * stores "true" or "false" as a string. Whenever the value changes, IsPositiveNumericFilterChanged
 * first removes three handlers, then re-adds them unless the value is null or "false". OnTextInput
 * blocks typed text containing characters other than digits, '.' and '-'. TextBoxPasting cancels
 * such text, and any paste that is not text. OnTextChanged then runs Clean, which strips every
 * non-digit and normally leading zeros too, and writes the result back to the box while keeping
 * the caret in place.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using System;

namespace Apollo.Behaviours
{
    public static class TextBoxFilters
    {
        public static DependencyProperty IsPositiveIntegerFilterProperty =
            DependencyProperty.RegisterAttached("IsPositiveIntegerFilter", typeof(string), typeof(TextBoxFilters),
                                                new PropertyMetadata("False", IsPositiveNumericFilterChanged));

        public static bool GetIsPositiveIntegerFilter(DependencyObject src)
        {
            // Convert.ToBoolean parses the stored string, so "true" or "false" in any letter case
            // gives the matching bool.
            return Convert.ToBoolean(src.GetValue(IsPositiveIntegerFilterProperty));
        }

        public static void IsPositiveNumericFilterChanged(
            DependencyObject src,
            DependencyPropertyChangedEventArgs args)
        {
            if (!(src is TextBox))
            {
                return;
            }

            var tb = (TextBox) src;

            try
            {
                // Removing the handlers before adding them keeps a TextBox from being subscribed
                // twice when the value is set more than once. Removing a handler that was never
                // added has no effect.
                tb.PreviewTextInput -= OnTextInput;
                tb.TextChanged -= OnTextChanged;
                DataObject.RemovePastingHandler(tb, TextBoxPasting);
            }
            catch
            {
                // ignored
            }

            // A value of "false" in any case leaves the handlers removed, turning the filter off.
            var value = args.NewValue as string;
            if (value == null || string.Equals(value, "false", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            tb.PreviewTextInput += OnTextInput;
            tb.TextChanged += OnTextChanged;
            DataObject.AddPastingHandler(tb, TextBoxPasting);
        }

        public static void SetIsPositiveIntegerFilter(DependencyObject src, object value)
        {
            // A bool is stored as lowercase "true" or "false".
            if (value is bool)
            {
                var b = (bool) value;
                src.SetValue(IsPositiveIntegerFilterProperty, b ? "true" : "false");
                return;
            }

            // Only the exact strings "True" and "False" are normalised and stored. Any other
            // string, or any other type, leaves the property unchanged.
            switch (value as string)
            {
                case "True":
                    src.SetValue(IsPositiveIntegerFilterProperty, "true");
                    break;
                case "False":
                    src.SetValue(IsPositiveIntegerFilterProperty, "false");
                    break;
            }
        }

        private static bool Clean(TextBox tb, out string clean)
        {
            var filter = tb.GetValue(IsPositiveIntegerFilterProperty).ToString();
            var text = tb.Text;
            // Non-digits are dropped and leading zeros trimmed. For example, "a0012-3" becomes
            // "00123" and then "123", and "000" becomes empty. Only a stored value of "0" keeps
            // the leading zeros.
            var final = filter == "0"
                            ? new string(text.Where(char.IsDigit).ToArray())
                            : new string(text.Where(char.IsDigit).ToArray()).TrimStart('0');

            clean = final;
            // Returns true only when cleaning changed the text, which tells OnTextChanged whether
            // to rewrite it.
            return final != tb.Text;
        }

        /// <summary>
        /// This pattern matches any run of characters other than digits, '.' and '-'. One match is
        /// enough to reject the text.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"[^0-9.-]+");

        private static bool IsTextAllowed(string text)
        {
            return !Regex.IsMatch(text);
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            // The caret position is saved because assigning Text moves it. It is restored and
            // clamped to the new length; for example, caret 5 in text cut to 3 characters becomes
            // 3.
            var pos = tb.SelectionStart;

            if (Clean(tb, out var clean))
            {
                // Assigning Text raises TextChanged again. On that second pass Clean returns
                // false, so the rewriting stops.
                tb.Text = clean;
                tb.SelectionStart = Math.Min(pos, tb.Text.Length);
            }
        }

        private static void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true stops the typed text from reaching the box.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private static void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var text = (string) e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                // A paste with no string data is cancelled outright.
                e.CancelCommand();
            }
        }
    }
}
