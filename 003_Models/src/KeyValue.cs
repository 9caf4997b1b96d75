/*
 * Plain pair of a string Key and a string Value.
 */
namespace Models
{
    public class KeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
