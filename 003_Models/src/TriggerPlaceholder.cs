/*
 * Placeholder names for triggers, 23 members numbered 0 to 22 by declaration order.
 */
namespace Models
{
    public enum TriggerPlaceholder
    {
        Name,
        Surname,
        MobilePhone,
        /// <summary>
        /// Because of this member, CardNumber and every name after it sit one higher than in
        /// SmsPlaceholder, for example CardNumber is 4 here and 3 there.
        /// </summary>
        CrypticMobilePhone,
        CardNumber,
        EMail,
        Address,
        FormNumber,
        CityName,
        CountyName,
        Password,
        DynamicCode,
        PendingReceiptRejectReason,
        PendingReceiptRejectDescription,
        GiftName,
        GiftCustomSerialNumber,
        CouponNumbers,
        RevokingDescription,
        ReceiptShopBoardName,
        ReceiptAmount,
        ReceiptNumber,
        ReceiptDate,
        CouponActionExplanation
    }
}
