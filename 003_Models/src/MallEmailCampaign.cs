/*
 * Defines two email-campaign shapes. MallEmailCampaign is a scheduled send for a mall, with
 * provider, optional member filter, subject, content, sending time, active flag and version.
 * MallEmailCampaignReport is one recipient's row, with sent state, open time and open count. The
 * report's ids and image id carry ExcelIgnore, which leaves the contact and delivery columns.
 */
using System;

namespace Models
{
    public class MallEmailCampaign
    {
        public int Id { get; set; }

        public int EmailProviderId { get; set; }

        public string MallCode { get; set; }

        /// <summary>
        /// Nullable, so a campaign can exist without a member filter id.
        /// </summary>
        public Guid? MemberFilterId { get; set; }

        public string Name { get; set; }

        public string EmailSubject { get; set; }

        public string EmailContent { get; set; }

        public DateTime SendingDateTime { get; set; }

        public bool IsActive { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int Version { get; set; }

        #region NotMappedProperties (NotSqlColumn)

        [NotSqlColumn]
        public string Recipients { get; set; }

        /// <summary>
        /// The four count properties carry ReadOnly, not NotSqlColumn.
        /// </summary>
        [ReadOnly]
        public int Total { get; set; }

        [ReadOnly]
        public int TotalSent { get; set; }

        [ReadOnly]
        public int TotalOpened { get; set; }

        [ReadOnly]
        public int TotalProcessed { get; set; }

        #endregion NotMappedProperties (NotSqlColumn)
    }

    public class MallEmailCampaignReport
    {
        public string Email { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string MobilePhone { get; set; }

        public bool IsSent { get; set; }

        public DateTime? OpeningDateTime { get; set; }

        public int NumberOfOpens { get; set; }

        public string Description { get; set; }

        [ExcelIgnore]
        public int MallEmailCampaignId { get; set; }

        [ExcelIgnore]
        public Guid ImageId { get; set; }

        [ExcelIgnore]
        public int Id { get; set; }
    }
}
