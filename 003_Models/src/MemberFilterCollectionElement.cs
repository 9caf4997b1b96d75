/*
 * Pairs a display name with a value as one option of a MemberFilterRow; both are assigned only in
 * the constructor.
 */
namespace Models
{
    public struct MemberFilterCollectionElement
    {
        public MemberFilterCollectionElement(string displayName, string value)
        {
            DisplayName = displayName;
            Value = value;
        }
        public string DisplayName { get; private set; }
        public string Value { get; private set; }
    }
}
