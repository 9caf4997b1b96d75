/*
 * Numbers each report kind explicitly from 0 to 28 with no gaps, so every member keeps its number
 * if the list is reordered.
 */
using System;

namespace Models
{
    public enum ReportType
    {
        /// <summary>
        /// Zero, so Other is the default value of any uninitialised ReportType.
        /// </summary>
        Other = 0,
        GeneralExcelReport = 1,
        GiftCustomSerialNumber = 2,
        DailyGiftDistribution = 3,
        MemberList = 4,
        ReceiptList = 5,
        CampaignSummary = 6,
        DailySummary = 7,
        BestOfReport = 8,
        MemberPointsList = 9,
        Lottery = 10,
        CampaignReport = 11,
        Occupations = 12,
        CampaignCoupons = 13,
        Comparison = 14,
        ManualGains = 15,
        ReceiptPoints = 16,
        Shop = 17,
        StoreGroupAnalysis = 18,
        Survey = 19,
        SmsCampaign = 20,
        TroyTerminalList = 21,
        SpendingScaleDetails = 22,
        CatchmentArea = 23,
        ChildList = 24,
        CampaignCodes = 25,
        MessageManagement = 26,
        SectorList = 27,
        Ranking = 28,
    }
}
