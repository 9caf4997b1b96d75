/*
 * Maps an integer to the Radio or Checkbox label string by casting it to SelectType. Conversion is
 * one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Models;

namespace Apollo.Converters
{
    public class IntToSelectTypeConverter : IValueConverter
    {
        public string Radio { get; set; }
        public string Checkbox { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any integer other than the two listed SelectType values returns null.
            switch ((SelectType) (int) value)
            {
                case SelectType.Radio: return Radio;
                case SelectType.Checkbox: return Checkbox;
            }

            return null;
        }

        /// <summary>
        /// Geri çevirme
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always null, so nothing is written back to the source.
            return null;
        }
    }
}
