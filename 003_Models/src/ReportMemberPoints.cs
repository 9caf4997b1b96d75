using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Per-member points report row. Gender is a numeric code from 1 to 3. CacheCalculationDateTime
    /// is neither serialized nor exported. Rank and PointHistory are kept out of Excel, and
    /// PointHistory is not a stored column.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportMemberPoints 
    {
        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     Name of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Surname of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string Surname { get; set; }

        /// <summary>
        /// The gender of the user who earned point(not nullable).Gender code that can be taken from Process DataBase.
        ///     * 1 - Unknown
        ///     * 2 - Woman
        ///     * 3 - Man
        /// </summary>
        [DataMember]
        public int Gender { get; set; }

        /// <summary>
        ///     The mail adress of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string EMail { get; set; }

        /// <summary>
        ///     Total point earned. This value should be zero or positive. It may be a float number
        /// </summary>
        [DataMember]
        public decimal TotalPoints { get; set; }

        /// <summary>
        ///     The spent amount of the user.
        /// </summary>
        [DataMember]
        public decimal Spent { get; set; }

        /// <summary>
        ///     Effect to user efficiency gained by manual mechanism
        /// </summary>
        [DataMember]
        public decimal ManualGainsTotal { get; set; }

        /// <summary>
        ///     Earned points that are not given by receipts. They are given mannually.
        /// </summary>
        [DataMember]
        public decimal ExtraPointsDataTotal { get; set; }

        /// <summary>
        ///     Whether the user has the permission to accept SMS or not
        ///     * 0 or false - The user cannot get SMS
        ///     * 1 or true - The user can get SMS
        /// </summary>
        [DataMember]
        public bool CanSendSMS { get; set; }

        /// <summary>
        ///     Whether the user has the permission to accept e-mail or not
        ///     * 0 or false - The user cannot get e-mail
        ///     * 1 or true - The user can get e-mail
        /// </summary>
        [DataMember]
        public bool CanSendEMail { get; set; }

        /// <summary>
        ///     Whether the user is mall personell or not
        ///     * 0 or false - The user is not a mall personell
        ///     * 1 or true - The user is a mall personell
        /// </summary>
        [DataMember]
        public bool IsMallPersonnel { get; set; }

        /// <summary>
        ///     Whether the user has special notes
        /// </summary>
        [DataMember]
        public string SpecialNotes { get; set; }

        /// <summary>
        ///     The date on which the cached values were calculated
        /// </summary>
        [IgnoreDataMember]
        [ExcelIgnore]
        public DateTime CacheCalculationDateTime { get; set; }

        /// <summary>
        ///     Rank sequentially for the list according to point
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public int Rank { get; set; }

        /// <summary>
        ///     The point history for the member which holds the member's receipt
        /// </summary>
        [NotSqlColumn]
        [ExcelIgnore]
        [DataMember]
        public List<PointHistoryPeriodGroup> PointHistory { get; set; }
    }
}
