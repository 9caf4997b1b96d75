/*
 * Turns an integer into the display string configured for its CampaignType. The integer is cast to
 * the enum, and the matching one of four label properties is returned. A value that matches no
 * listed case gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Models;

namespace Apollo.Converters
{
    public class IntToCampaignTypeConverter : IValueConverter
    {
        /// <summary>
        /// These labels are set on the converter instance; Convert returns one of them unchanged.
        /// </summary>
        public string Gift { get; set; }
        public string Lottery { get; set; }
        public string Points { get; set; }
        public string Ranking { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int. Unboxing null or another numeric type, such as a
            // long, throws before the switch is reached.
            switch ((CampaignType) (int) value)
            {
                case CampaignType.Gift: return Gift;
                case CampaignType.Lottery: return Lottery;
                case CampaignType.Points: return Points;
                case CampaignType.Ranking: return Ranking;
            }

            return null;
        }

        /// <summary>
        /// Geri çevirme
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.Equals(MinimumReasonType.InsufficientStock);
        }
    }
}
