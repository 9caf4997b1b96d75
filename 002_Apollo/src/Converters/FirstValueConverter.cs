/*
 * Binds a single value to a collection source. Convert takes the first item of the enumerable. If
 * the sequence is empty, it returns the target type's default. Otherwise it returns the item as it
 * is when the type matches, and converts it with Convert.ChangeType when it does not. ConvertBack
 * wraps the value's string form in a one-item ObservableCollection<string>, or returns an empty
 * collection for null.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace Apollo.Converters
{
    public class FirstValueConverter : IValueConverter
    {
        /// <summary>
        /// Apply first value from enumerable to two-way bound property
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumerator = ((IEnumerable) value).GetEnumerator();
            if (!enumerator.MoveNext())
            {
                // For an empty sequence, a target of int gives 0. A target of int? is also a value
                // type, but creating it gives null.
                return targetType.IsValueType
                           ? Activator.CreateInstance(targetType)
                           : null;
            }

            var result = enumerator.Current;
            // With an int? target and a first item of long 5, finalType is int, so ChangeType
            // returns the int 5.
            var finalType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            if (result.GetType() == targetType || result.GetType() == finalType)
            {
                return result;
            }

            return System.Convert.ChangeType(result, finalType);
        }

        /// <summary>
        /// Convert value back
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null
                       ? new ObservableCollection<string>()
                       : new ObservableCollection<string>
                         {
                             value.ToString()
                         };
        }
    }
}
