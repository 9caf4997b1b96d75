/*
 * Selection styles: Radio is 0 and the default, Checkbox is 1.
 */
namespace Models
{
    public enum SelectType
    {
        Radio,
        Checkbox
    }
}
