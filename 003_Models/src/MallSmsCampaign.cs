/*
 * Defines two SMS-campaign shapes. MallSmsCampaign is a scheduled send for a mall through an SMS
 * provider, with optional member filter, content and version. MallSmsCampaignReport is one
 * recipient's name, phone, sent flag and description.
 */
using System;

namespace Models
{
    public class MallSmsCampaign
    {
        public int Id { get; set; }

        public int SmsProviderId { get; set; }

        public string MallCode { get; set; }

        public Guid? MemberFilterId { get; set; }

        public string Name { get; set; }

        public string SmsContent { get; set; }

        public DateTime SendingDateTime { get; set; }

        public bool IsActive { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int Version { get; set; }

        #region NotMappedProperties (NotSqlColumn)

        [NotSqlColumn]
        public string Recipients { get; set; }

        /// <summary>
        /// Unlike the email campaign there is no opened count; Total, TotalSent and TotalProcessed
        /// carry ReadOnly rather than NotSqlColumn.
        /// </summary>
        [ReadOnly]
        public int Total { get; set; }

        [ReadOnly]
        public int TotalSent { get; set; }

        [ReadOnly]
        public int TotalProcessed { get; set; }

        #endregion NotMappedProperties (NotSqlColumn)
    }

    public class MallSmsCampaignReport
    {
        public string Name { get; set; }

        public string Surname { get; set; }

        public string MobilePhone { get; set; }

        public bool IsSent { get; set; }

        public string Description { get; set; }
    }
}
