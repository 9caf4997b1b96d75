/*
 * Per-mall set of sidebar section switches, with update audit fields.
 */
using System;

namespace Models;

public class MallSidebarSetting
{
    /// <summary>
    /// Leaves every switch false and MallCode null.
    /// </summary>
    public MallSidebarSetting()
    {
    }

    /// <summary>
    /// Turns on 17 of the 18 switches. PendingReceipt is not set, so it stays false, and UpdatedBy
    /// and UpdatedDateTime stay null. A new switch that should start enabled must be added here
    /// too.
    /// </summary>
    public MallSidebarSetting(string mallCode)
    {
        MallCode = mallCode;
        Reports = true;
        Survey = true;
        MallSetting = true;
        MallGame = true;
        GiftQuota = true;
        Gift = true;
        ContentType = true;
        Content = true;
        Campaign = true;
        Shop = true;
        Multiplier = true;
        PointQuota = true;
        Sector = true;
        CheckIn = true;
        QrCode = true;
        SocialMedia = true;
        ExtraPoint = true;
    }

    public string MallCode { get; set; }

    public bool Reports { get; set; }

    public bool Survey { get; set; }

    public bool MallSetting { get; set; }

    public bool MallGame { get; set; }

    public bool GiftQuota { get; set; }

    public bool Gift { get; set; }

    public bool ContentType { get; set; }

    public bool Content { get; set; }

    public bool Campaign { get; set; }

    public bool Shop { get; set; }

    public bool Multiplier { get; set; }

    public bool PointQuota { get; set; }

    public bool Sector { get; set; }

    /// <summary>
    /// The only switch that the mall-code constructor leaves false.
    /// </summary>
    public bool PendingReceipt { get; set; }

    public bool CheckIn { get; set; }

    public bool QrCode { get; set; }

    public bool SocialMedia { get; set; }

    public bool ExtraPoint { get; set; }

    public string UpdatedBy { get; set; }

    public DateTime? UpdatedDateTime { get; set; }
}
