/*
 * Simple pair of a name and a string value.
 */
namespace Models
{
    public class NameValue
    {
        public NameValue()
        { }

        public NameValue(string name, string value)
        {
            Name = name;
            // A value of exactly "-" is stored as null. A null value throws here, because Equals
            // is called on it.
            Value = value.Equals("-") ? null : value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
