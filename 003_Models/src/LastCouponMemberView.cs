/*
 * Flat record pairing a mobile phone and mall code with a campaign id and a creation time.
 */
#nullable disable

using System;

namespace Models;

public class LastCouponMemberView
{
    public string MobilePhone { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public string MallCode { get; set; }

    public int CampaignId { get; set; }
}
