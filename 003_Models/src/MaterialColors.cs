/*
 * Named palette colors; Default is 0, so an unset value reads as Default, and the rest follow in
 * declaration order.
 */
namespace Models
{
    public enum MaterialColors
    {
        Default,
        Red,
        Pink,
        Purple,
        DeepPurple,
        Indigo,
        Blue,
        LightBlue,
        Cyan,
        Teal,
        Green,
        LightGreen,
        Lime,
        Yellow,
        Amber,
        Orange,
        DeepOrange,
        Brown,
        Grey,
        BlueGrey,
    }
}
