/*
 * One dated row holding a gift's name, given stock and market price; only GiftId is marked
 * ExcelIgnore.
 */
using System;

namespace Models
{
    public class GiftDistribution
    {
        public DateTime Date { get; set; }

        public string Name { get; set; }

        public int GivenStock { get; set; }

        public decimal MarketPrice { get; set; }

        [ExcelIgnore]
        public int GiftId { get; set; }
    }
}
