/*
 * Maps a string to a Visibility. By default, a non-empty string gives Collapsed and a null or
 * empty one gives Visible. A converter parameter of "not", in any case, reverses this.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Apollo.Converters
{
    public class StringEmptyOrNullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as string;
            var reverse = (parameter != null ? parameter.ToString() : null) ?? "";
            // For example, "abc" with no parameter is Collapsed, and "abc" with "not" is Visible.
            // A value that is not a string counts as null.
            return (string.Equals(reverse, "not", StringComparison.InvariantCultureIgnoreCase)
                       ? String.IsNullOrEmpty(val)
                       : !String.IsNullOrEmpty(val))
                       ? Visibility.Collapsed
                       : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
