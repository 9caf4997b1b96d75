/*
 * Attaches a string to an enum member or other field, read back through the public StringValue
 * field.
 */
using System;

namespace Models
{
    [AttributeUsage(AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public string StringValue;

        public NameAttribute(string value)
        {
            StringValue = value;
        }
    }
}
