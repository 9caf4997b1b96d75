namespace Models
{
    /// <summary>
    /// Represents a closed-time lookup on the number domain with period pattern.
    /// </summary>
    public sealed class LookupPeriodNumber
    {
        /// <summary>
        /// Gets or sets starting date of the lookup table.
        /// </summary>
        public string KeyDate { get; set; }

        /// <summary>
        /// Gets or sets time period in days of the lookup table.
        /// </summary>
        public int Period { get; set; }

        /// <summary>
        /// Gets or sets number to lookup.
        /// </summary>
        public int Value { get; set; }
    }
}
