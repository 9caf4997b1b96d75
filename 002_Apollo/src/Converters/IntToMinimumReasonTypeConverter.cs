/*
 * Maps an integer to the display string set for its MinimumReasonType. The integer is cast to the
 * enum and matched against four cases, each returning its label property. Any other value gives
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Models;

namespace Apollo.Converters
{
    public class IntToMinimumReasonTypeConverter : IValueConverter
    {
        public string InsufficientCustomSerialNumber { get; set; }
        public string InsufficientPoint { get; set; }
        public string InsufficientQuota { get; set; }
        public string InsufficientStock { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int. Null or a boxed value of another type throws during
            // unboxing.
            switch ((MinimumReasonType) (int) value)
            {
                case MinimumReasonType.InsufficientPoint: return InsufficientPoint;
                case MinimumReasonType.InsufficientQuota: return InsufficientQuota;
                case MinimumReasonType.InsufficientStock: return InsufficientStock;
                case MinimumReasonType.InsufficientCustomSerialNumber: return InsufficientCustomSerialNumber;
            }

            return null;
        }

        /// <summary>
        /// Geri çevirme
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only when the object passed back is the boxed enum
            // MinimumReasonType.InsufficientStock. Null or any other object, including a label
            // string, yields false.
            return value != null && value.Equals(MinimumReasonType.InsufficientStock);
        }
    }
}
