/*
 * Points granted by hand to a mobile phone in a mall under a campaign, with creation audit fields
 * and a short description.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models;

public class ManualGain
{
    public int Id { get; set; }

    public int CampaignId { get; set; }

    public string MobilePhone { get; set; }

    public string MallCode { get; set; }

    /// <summary>
    /// Decimal, so fractional points are possible, and nothing here rejects negative values.
    /// </summary>
    public decimal Points { get; set; }

    public bool OnlyActiveInCreatedPeriod { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public string CreatedBy { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// Limited to 150 characters.
    /// </summary>
    [MaxLength(150)]
    public string Description { get; set; }
}
