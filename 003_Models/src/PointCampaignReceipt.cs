/*
 * Holds a receipt in a point campaign: amount, dates, shop, city and county, divider and finalized
 * dividend, and a Point value. It can check its own basic validity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public sealed class PointCampaignReceipt
    {
        public decimal Amount { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int Id { get; set; }
        public string MobilePhone { get; set; }
        public DateTime ReceiptDateTime { get; set; }
        public string ShopBoardName { get; set; }
        public int ReceiptId { get; set; }
        public long Divider { get; set; }
        public long FinalizedDividend { get; set; }
        public string CountyName { get; set; }
        public string CityName { get; set; }
        public decimal Point { get; set; }

        /// <summary>
        /// Yields one ValidationResult per failed rule, lazily, so nothing is checked until
        /// enumeration and a valid receipt gives an empty sequence. An empty phone, a date tomorrow
        /// and an amount of -5 give three results; an amount of 0 passes.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (string.IsNullOrEmpty(MobilePhone))
                yield return new ValidationResult("Incorrect MobilePhone, value should not be null or empty");
            // The cutoff is midnight on 1 January 2009; a receipt at exactly that instant passes.
            if (ReceiptDateTime < new DateTime(2009, 1, 1, 0, 0, 0))
                yield return new ValidationResult("Incorrect ReceiptDate, date should be bigger than 2009");
            // Only the date part is compared with the local DateTime.Today, so any time later
            // today still passes.
            if (DateTime.Today < ReceiptDateTime.Date)
                yield return new ValidationResult("Incorrect ReceiptDate, date should not be future");

            if (Amount < 0)
                yield return new ValidationResult($"Invalid receipt amount!. Receipt amount cannot be a negative value.");
        }
    }
}
