/*
 * Point-gain kinds as bit flags, so one value can carry several kinds at once, for example Receipt
 * | Code is 5; System supplies the Flags attribute.
 */
using System;

namespace Models
{
    [Flags]
    public enum PointGainingKinds
    {
        None = 0,
        Receipt = 1,
        ManualGain = 2,
        Code = 4,
        /// <summary>
        /// No member has value 8, so that bit is skipped between Code and this one.
        /// </summary>
        ReceiptBasedAccumulativeMultiple = 16,
        ReceiptBasedMaxIncQuestionQuantityMultiple = 32,
        Kilometer = 64,
        EuroAndKilometer = 128,
        PointQuotaAtStart = 256,
        PointQuotaAtEnd = 512,
        Coupon = 1024,
        CouponCampaign = 2048,
        Expensive = 4096,
        ExpensiveAsyncStore = 8192,
        NoCampaign = 16384,
        StampCampaign = 32768,
        Voucher = 65536,
        VoucherHidden = 131072,
    }
}
