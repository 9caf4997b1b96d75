/*
 * Point gain rules numbered 0 to 4 by declaration order; Rational is the default.
 */
namespace Models
{
    public enum PointGainType
    {
        Rational,
        IfEqualsOrGreater,
        IntegerRational,
        GainLevelsForSingleReceipt,
        PeriodTransactions
    }
}
