/*
 * Settings record for one form field: name, localized label, column, order, visibility,
 * requirement, length bounds, default value and CLR type.
 */
using System;

namespace Apollo.Model
{
    public class FieldSettingsField
    {
        public string Name { get; set; }
        public string LocalizeName { get; set; }
        public int Column { get; set; }
        public bool IsVisible { get; set; }
        public int Order { get; set; }
        public bool IsRequired { get; set; }
        public int? MaxLength { get; set; }
        public int? MinLength { get; set; }
        public object DefaultValue { get; set; }
        public Type FieldType { get; set; }
    }
}
