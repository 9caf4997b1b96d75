/*
 * Stores one campaign code for a campaign and mall, with who gave it to which member phone.
 * GivenDateTime and CouponNumber are nullable, while CreatedDateTime is not.
 */
using System;

namespace Models
{
    public class CampaignCode
    {
        public int Id { get; set; }
        public int CampaignId { get; set; }
        public string MallCode { get; set; }
        public string Code { get; set; }
        public string MemberMobilePhone { get; set; }
        public string GivenBy { get; set; }
        public DateTime? GivenDateTime { get; set; }
        public int? CouponNumber { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
