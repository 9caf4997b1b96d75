using System;

namespace Models
{
    /// <summary>
    /// Members are powers of two so they combine, e.g. Receipt | Code is 5.
    /// </summary>
    [Flags]
    public enum PointGainingKinds
    {
        /// <summary>
        /// None is zero, so a value with no bits set means no earning kinds.
        /// </summary>
        None = 0,
        Receipt = 1,
        ManualGain = 2,
        Code = 4,
    }
}
