using System;

namespace Models
{
    /// <summary>
    /// One hour on one date in which a gift can be given.
    /// </summary>
    public class GiftHourlyActive
    {
        public DateTime Date { get; set; }

        public TimeSpan Time { get; set; }
    }
}
