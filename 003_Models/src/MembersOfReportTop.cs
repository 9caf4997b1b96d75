using System;

namespace Models
{
    /// <summary>
    /// Member row behind a top report. Unlike the other models, it carries no DataContract or
    /// DataMember attributes.
    /// </summary>
    public class MembersOfReportTop
    {
        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        ///     Name of the user who earned point. The field may be null.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Surname of the user who earned point. The field may be null.
        /// </summary>
        public string Surname { get; set; }

        /// <summary>
        /// Birth date of the member.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// Gender of the member.
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// Member type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        ///     The spent amount of the user.
        /// </summary>
        public decimal TotalSpending { get; set; }

        /// <summary>
        /// Count of receipts behind TotalSpending.
        /// </summary>
        public int NumberOfReceipts { get; set; }
    }
}
