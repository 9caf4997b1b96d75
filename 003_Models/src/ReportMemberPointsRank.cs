using System.Runtime.Serialization;

namespace Models
{
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportMemberPointsRank : ReportMemberPoints
    {
        /// <summary>
        /// Copies only the phone, name, points, spending and rank fields. Spent and Rank are
        /// assigned to the properties declared in this class, which hide the base ones. CanSendSMS,
        /// CanSendEMail, IsMallPersonnel, SpecialNotes, EMail and Gender are not copied and keep
        /// their defaults.
        /// </summary>
        public ReportMemberPointsRank(ReportMemberPoints model)
        {
            MobilePhone = model.MobilePhone;
            Name = model.Name;
            Surname = model.Surname;
            TotalPoints = model.TotalPoints;
            Spent = model.Spent;
            ManualGainsTotal = model.ManualGainsTotal;
            ExtraPointsDataTotal = model.ExtraPointsDataTotal;
            Rank = model.Rank;
        }

        /// <summary>
        ///     Whether the user has the permission to accept SMS or not
        ///     * 0 or false - The user cannot get SMS
        ///     * 1 or true - The user can get SMS
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public bool CanSendSMS { get; set; }

        /// <summary>
        ///     Whether the user has the permission to accept e-mail or not
        ///     * 0 or false - The user cannot get e-mail
        ///     * 1 or true - The user can get e-mail
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public bool CanSendEMail { get; set; }

        /// <summary>
        ///     Whether the user is mall personell or not
        ///     * 0 or false - The user is not a mall personell
        ///     * 1 or true - The user is a mall personell
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public bool IsMallPersonnel { get; set; }

        /// <summary>
        ///     Whether the user has special notes
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public string SpecialNotes { get; set; }

        /// <summary>
        ///     The spent amount of the user.
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public decimal Spent { get; set; }

        /// <summary>
        ///    The mail adress of the user who earned point. The field may be null.
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public string EMail { get; set; }

        /// <summary>
        /// The gender of the user who earned point(not nullable).Gender code that can be taken from Process DataBase.
        ///     * 1 - Unknown
        ///     * 2 - Woman
        ///     * 3 - Man
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public int Gender { get; set; }

        /// <summary>
        ///     Rank sequentially for the list according to point
        /// </summary>
        [DataMember]
        public int Rank { get; set; }
    }
}
