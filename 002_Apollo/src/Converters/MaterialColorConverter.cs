/*
 * Turns a material colour id into its colour string by looking it up in
 * Dictionaries.MaterialColorList. A null or zero id, or an id with no match, gives the fixed
 * fallback "#FF9800".
 */
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Models;

namespace Apollo.Converters
{
    public class MaterialColorConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Null and zero are checked before the cast, so neither reaches the lookup.
            if (value == null || (int) value == 0)
            {
                return "#FF9800";
            }

            var materialColorId = (int) value;
            // FirstOrDefault means the first entry with a matching Id is used, and a missing id
            // gives null.
            var materialColor = Dictionaries.MaterialColorList.FirstOrDefault(x => x.Id == materialColorId);
            if (materialColor != null)
            {
                return materialColor.Color;
            }

            return "#FF9800";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return "#FF9800";
        }
    }
}
