/*
 * Settings record for one mall, identified by Code. It covers location names and coordinates,
 * culture and currency, receipt limits, switches for public lists and information-user rights,
 * notification mail strings, automatic report timing, survey image ids and positions, branding,
 * and payment and social sign-in values. Most properties are plain values. A few carry
 * NotSqlColumn, among them the nested FieldSetting and MallSidebarSetting objects, the survey
 * waiting-image list and the Troy and digital-permit flags. With nullable checks disabled, every
 * reference property starts null.
 */
#nullable disable

using System;
using System.Collections.Generic;

namespace Models;

public class Mall
{
    /// <summary>
    /// Nullable int with no enum, so this class places no limit on which screen numbers are valid.
    /// </summary>
    public int? WhichScreenWillBeDisplayedAfterRegistration { get; set; }

    /// <summary>
    /// Hour and minute are separate plain ints with no range check here, so keeping them within
    /// 0–23 and 0–59 is up to whoever sets them.
    /// </summary>
    public int AutoReportHour { get; set; }

    public bool AutoReportIsActive { get; set; }

    public string AutoReportMailList { get; set; }

    public int AutoReportMinute { get; set; }

    /// <summary>
    /// Nullable, so an automatic report can be configured with no member filter id.
    /// </summary>
    public Guid? AutoReportMemberFilterId { get; set; }

    public bool CanInformationUserTakeMemberList { get; set; }

    public bool CanInformationUserViewShopMenu { get; set; }

    public bool CanInformationUserAuthorizedGifts { get; set; }

    public bool CanInformationUserAuthorizedToEditGiftImages { get; set; }

    public string CardPrefix { get; set; }

    public string CardRegexExpression { get; set; }

    public string CityName { get; set; }

    public string Code { get; set; }

    public string CountryName { get; set; }

    public string CountyName { get; set; }

    public string CreatedBy { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public string Culture { get; set; }

    public string CurrencyCode { get; set; }

    public string CurrencySymbol { get; set; }

    /// <summary>
    /// The three receipt defaults are nullable, so "no default" stays distinct from a limit of
    /// zero.
    /// </summary>
    public decimal? DefaultMaxReceiptAmount { get; set; }

    public decimal? DefaultWarnReceiptAmount { get; set; }

    public int? DefaultWarnReceiptCount { get; set; }

    public bool IsMobilePhoneValidationEnabled { get; set; }

    public bool IsNewReceiptCampaignCheckEnabled { get; set; }

    public bool IsPublicCampaignListEnabled { get; set; }

    public bool IsPublicGiftListEnabled { get; set; }

    public bool IsPublicMemberCreationEnabled { get; set; }

    public bool IsPublicShopListEnabled { get; set; }

    public bool IsReceiptDuplicationCheckDisabled { get; set; }

    public decimal? Latitude { get; set; }

    public string Logo { get; set; }

    public decimal? Longitude { get; set; }

    public string Name { get; set; }

    public int TimezoneOffsetToServer { get; set; }

    public string UpdatedBy { get; set; }

    public DateTime? UpdatedDateTime { get; set; }

    public int? SurveyStartingBackgroundImage { get; set; }

    public int? SurveyGreetingTextPositionX { get; set; }

    public int? SurveyGreetingTextPositionY { get; set; }

    public int? SurveyEndingBackgorundImage { get; set; }

    public int? SurveyNextQuestionImage { get; set; }

    public int? SurveyNextQuestionImagePositionX { get; set; }

    public int? SurveyNextQuestionImagePositionY { get; set; }

    /// <summary>
    /// No initializer, so the list is null until assigned; check it before enumerating.
    /// </summary>
    [NotSqlColumn]
    public List<SurveyWaitingImage> SurveyWaitingImages { get; set; }

    [NotSqlColumn]
    public bool SurveyHasDefined { get; set; }

    public bool ForRegisteredMemberFirstOpenTheNewReceiptScreen { get; set; }

    public bool OpenCampaignScreenAfterSavingReceipts { get; set; }

    public bool PrintLotteryCouponAfterSavingReceipts { get; set; }

    public bool NewShopNotification { get; set; }

    public string NewShopNotificationMails { get; set; }

    public bool GiftStockNotification { get; set; }

    public string GiftStockNotificationMails { get; set; }

    public bool IsTest { get; set; }

    public string PrimaryColor { get; set; }

    public string SecondaryColor { get; set; }

    public int? LogoVisualId { get; set; }

    public int WebReportDashboard { get; set; }

    public bool InformationReceiptSectionIsVisible { get; set; }

    /// <summary>
    /// Non-nullable int, so a new instance starts at 0 rather than unset.
    /// </summary>
    public int CouponHeaderMaxLength { get; set; }

    public int? MaximumNumberOfReceiptPerPerson { get; set; }

    public bool NewGiftNotification { get; set; }

    public string NewGiftNotificationMails { get; set; }

    public string FacebookAppId { get; set; }

    public string FacebookSecret { get; set; }

    public decimal TroyMaximumLimit { get; set; }

    public int? WebReportLogoVisualId { get; set; }

    [NotSqlColumn]
    public FieldSetting FieldSetting { get; set; }

    public bool IsCardNumberRequired { get; set; }

    public bool OfAgeControl { get; set; }

    public int EmailProviderId { get; set; }

    [NotSqlColumn]
    public MallSidebarSetting MallSidebarSetting { get; set; }

    [NotSqlColumn]
    public bool TroyIsEnabled { get; set; }

    public bool CanInformationUserResetMemberPassword { get; set; }

    public bool CanInformationUserResetAndSendMemberPassword { get; set; }

    /// <summary>
    /// Marked ReadOnly; a new instance holds Guid.Empty until a value is loaded into it.
    /// </summary>
    [ReadOnly]
    public Guid ApiSecretKey { get; set; }

    [NotSqlColumn]
    public bool DigitalPermitIsEnabled { get; set; }

    /// <summary>
    /// These three notification and phone-code fields carry ExcelIgnore, unlike the earlier
    /// notification fields.
    /// </summary>
    [ExcelIgnore]
    public bool MemberStatusChangedNotification { get; set; }

    [ExcelIgnore]
    public string MemberStatusChangedNotificationMails { get; set; }

    [ExcelIgnore]
    public string AcceptablePhoneCodes { get; set; }

    /// <summary>
    /// Nullable int, so "no provider chosen" stays distinct from provider 0.
    /// </summary>
    public int? PushNotificationProvider { get; set; }
}
