/*
 * Wraps one Mall entity so its settings can be edited through change-notifying properties. Each
 * property except LocalTime reads from Entity and never keeps its own copy, so the entity handed
 * to the constructor is the only store, and changes made to it directly show up on the next read.
 * Each setter compares old and new values with static object.Equals and returns early on a match.
 * Otherwise it writes the entity first, and most setters then call OnPropertyChanged with the
 * property's own name. Data-annotation attributes state limits for validation code to check; the
 * setters themselves reject no value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
    /// <summary>
    /// Entity and OnPropertyChanged come from the base Observable&lt;Mall&gt;, so this class only
    /// maps each Mall member to a property of the same name.
    /// </summary>
    public class ObservableMall : Observable<Mall>
    {
        /// <summary>
        /// Hands the entity to the base type unchanged and adds no check of its own, so any
        /// handling of a null entity is up to the base constructor.
        /// </summary>
        public ObservableMall(Mall entity) : base(entity)
        {
        }

        /// <summary>
        /// Nothing limits this int, neither an attribute nor a check, so values such as 25 or -1
        /// are written to the entity exactly as given.
        /// </summary>
        public int AutoReportHour
        {
            get => Entity.AutoReportHour;
            set
            {
                // object.Equals boxes both ints and compares their values. Writing back the hour
                // already stored, say 8 over 8, returns here and produces no notification.
                if (Equals(Entity.AutoReportHour, value))
                {
                    return;
                }

                // The entity is written before OnPropertyChanged runs, so a handler that reads the
                // property during the notification already sees the new value.
                Entity.AutoReportHour = value;
                OnPropertyChanged(nameof(AutoReportHour));
            }
        }

        public bool AutoReportIsActive
        {
            get => Entity.AutoReportIsActive;
            set
            {
                // A bool can only differ by flipping, so each real change writes once and notifies
                // once, while repeated assignments of the same value are dropped here.
                if (Equals(Entity.AutoReportIsActive, value))
                {
                    return;
                }

                Entity.AutoReportIsActive = value;
                OnPropertyChanged(nameof(AutoReportIsActive));
            }
        }

        /// <summary>
        /// String equality compares characters, not references, so a newly built string equal to
        /// the stored list returns early. Null over null also returns early, but null and an empty
        /// string count as different and trigger a write.
        /// </summary>
        public string AutoReportMailList
        {
            get => Entity.AutoReportMailList;
            set
            {
                if (Equals(Entity.AutoReportMailList, value))
                {
                    return;
                }

                Entity.AutoReportMailList = value;
                OnPropertyChanged(nameof(AutoReportMailList));
            }
        }

        /// <summary>
        /// Unrestricted like AutoReportHour: a value such as 60 or -5 passes straight into the
        /// entity, and no validation attribute flags it.
        /// </summary>
        public int AutoReportMinute
        {
            get => Entity.AutoReportMinute;
            set
            {
                if (Equals(Entity.AutoReportMinute, value))
                {
                    return;
                }

                Entity.AutoReportMinute = value;
                OnPropertyChanged(nameof(AutoReportMinute));
            }
        }

        /// <summary>
        /// This permission flag and the CanInformationUser flags after it are stored independently,
        /// so turning one on never changes another.
        /// </summary>
        public bool CanInformationUserTakeMemberList
        {
            get => Entity.CanInformationUserTakeMemberList;
            set
            {
                if (Equals(Entity.CanInformationUserTakeMemberList, value))
                {
                    return;
                }

                Entity.CanInformationUserTakeMemberList = value;
                // nameof keeps the notified name equal to the property name, so renaming the
                // property renames the notification too and listeners keyed on the name keep
                // matching.
                OnPropertyChanged(nameof(CanInformationUserTakeMemberList));
            }
        }

        public bool CanInformationUserViewShopMenu
        {
            get => Entity.CanInformationUserViewShopMenu;
            set
            {
                if (Equals(Entity.CanInformationUserViewShopMenu, value))
                {
                    return;
                }

                Entity.CanInformationUserViewShopMenu = value;
                OnPropertyChanged(nameof(CanInformationUserViewShopMenu));
            }
        }

        public bool CanInformationUserAuthorizedGifts
        {
            get => Entity.CanInformationUserAuthorizedGifts;
            set
            {
                if (Equals(Entity.CanInformationUserAuthorizedGifts, value))
                {
                    return;
                }

                Entity.CanInformationUserAuthorizedGifts = value;
                OnPropertyChanged(nameof(CanInformationUserAuthorizedGifts));
            }
        }

        public bool CanInformationUserAuthorizedToEditGiftImages
        {
            get => Entity.CanInformationUserAuthorizedToEditGiftImages;
            set
            {
                if (Equals(Entity.CanInformationUserAuthorizedToEditGiftImages, value))
                {
                    return;
                }

                Entity.CanInformationUserAuthorizedToEditGiftImages = value;
                OnPropertyChanged(nameof(CanInformationUserAuthorizedToEditGiftImages));
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so changing only letter case, for example
        /// "ab" to "AB", counts as a change and is written and notified.
        /// </summary>
        public string CardPrefix
        {
            get => Entity.CardPrefix;
            set
            {
                if (Equals(Entity.CardPrefix, value))
                {
                    return;
                }

                Entity.CardPrefix = value;
                OnPropertyChanged(nameof(CardPrefix));
            }
        }

        /// <summary>
        /// Kept as plain text: nothing here compiles or tests the pattern, so an expression that
        /// would not parse is stored without error.
        /// </summary>
        public string CardRegexExpression
        {
            get => Entity.CardRegexExpression;
            set
            {
                if (Equals(Entity.CardRegexExpression, value))
                {
                    return;
                }

                Entity.CardRegexExpression = value;
                OnPropertyChanged(nameof(CardRegexExpression));
            }
        }

        /// <summary>
        /// When validated, RequiredAttribute by default rejects null, empty and whitespace-only
        /// strings, but the setter still writes such a value and notifies.
        /// </summary>
        [Required]
        public string CityName
        {
            get => Entity.CityName;
            set
            {
                if (Equals(Entity.CityName, value))
                {
                    return;
                }

                Entity.CityName = value;
                OnPropertyChanged(nameof(CityName));
            }
        }

        /// <summary>
        /// MaxLength(10) counts characters when validated: an 11-character code fails validation
        /// yet is still stored by the setter. A null value passes MaxLength, leaving the NotNull
        /// marker as the only annotation that concerns null.
        /// </summary>
        [NotNull, MaxLength(10)]
        public string Code
        {
            get => Entity.Code;
            set
            {
                if (Equals(Entity.Code, value))
                {
                    return;
                }

                Entity.Code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        /// <summary>
        /// Follows the same Required rule as CityName; the country, county and city names are set
        /// and checked separately, and nothing here ties them together.
        /// </summary>
        [Required]
        public string CountryName
        {
            get => Entity.CountryName;
            set
            {
                if (Equals(Entity.CountryName, value))
                {
                    return;
                }

                Entity.CountryName = value;
                OnPropertyChanged(nameof(CountryName));
            }
        }

        [Required]
        public string CountyName
        {
            get => Entity.CountyName;
            set
            {
                if (Equals(Entity.CountyName, value))
                {
                    return;
                }

                Entity.CountyName = value;
                OnPropertyChanged(nameof(CountyName));
            }
        }

        /// <summary>
        /// CreatedBy and CreatedDateTime are passed through like any other field; this wrapper
        /// never fills them in, so their values come only from the entity or a caller.
        /// </summary>
        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (Equals(Entity.CreatedBy, value))
                {
                    return;
                }

                Entity.CreatedBy = value;
                OnPropertyChanged(nameof(CreatedBy));
            }
        }

        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A value with the same
                // ticks but marked Utc instead of Local returns early, and the stored Kind stays
                // as it was.
                if (Equals(Entity.CreatedDateTime, value))
                {
                    return;
                }

                Entity.CreatedDateTime = value;
                OnPropertyChanged(nameof(CreatedDateTime));
            }
        }

        /// <summary>
        /// The same 10-character validation limit as Code applies, and it is likewise checked only
        /// by validation, never by this setter.
        /// </summary>
        [NotNull, MaxLength(10)]
        public string Culture
        {
            get => Entity.Culture;
            set
            {
                if (Equals(Entity.Culture, value))
                {
                    return;
                }

                Entity.Culture = value;
                OnPropertyChanged(nameof(Culture));
            }
        }

        /// <summary>
        /// CurrencyCode and CurrencySymbol are separate strings; setting one leaves the other
        /// untouched, so a caller changing currency must set both and gets two notifications.
        /// </summary>
        public string CurrencyCode
        {
            get => Entity.CurrencyCode;
            set
            {
                if (Equals(Entity.CurrencyCode, value))
                {
                    return;
                }

                Entity.CurrencyCode = value;
                OnPropertyChanged(nameof(CurrencyCode));
            }
        }

        public string CurrencySymbol
        {
            get => Entity.CurrencySymbol;
            set
            {
                if (Equals(Entity.CurrencySymbol, value))
                {
                    return;
                }

                Entity.CurrencySymbol = value;
                OnPropertyChanged(nameof(CurrencySymbol));
            }
        }

        /// <summary>
        /// The literal 10000000000000000 is a long, which converts implicitly to double but not to
        /// int, so this uses RangeAttribute(double, double). A null amount passes Range validation.
        /// </summary>
        [Range(0, 10000000000000000)]
        public decimal? DefaultMaxReceiptAmount
        {
            get => Entity.DefaultMaxReceiptAmount;
            set
            {
                // For decimal? both sides box to a decimal or to null, and decimal equality
                // ignores scale. Setting 2.50 over a stored 2.5 returns early, and the stored
                // scale is kept.
                if (Equals(Entity.DefaultMaxReceiptAmount, value))
                {
                    return;
                }

                Entity.DefaultMaxReceiptAmount = value;
                OnPropertyChanged(nameof(DefaultMaxReceiptAmount));
            }
        }

        /// <summary>
        /// This warn amount and DefaultMaxReceiptAmount are independent, so nothing here keeps the
        /// warn amount at or below the maximum.
        /// </summary>
        [Range(0, 10000000000000000)]
        public decimal? DefaultWarnReceiptAmount
        {
            get => Entity.DefaultWarnReceiptAmount;
            set
            {
                if (Equals(Entity.DefaultWarnReceiptAmount, value))
                {
                    return;
                }

                Entity.DefaultWarnReceiptAmount = value;
                OnPropertyChanged(nameof(DefaultWarnReceiptAmount));
            }
        }

        /// <summary>
        /// The upper bound lies beyond int.MaxValue (2147483647), so for an int? only the lower
        /// bound can fail: -1 is rejected, and null is accepted.
        /// </summary>
        [Range(0, 10000000000000000)]
        public int? DefaultWarnReceiptCount
        {
            get => Entity.DefaultWarnReceiptCount;
            set
            {
                if (Equals(Entity.DefaultWarnReceiptCount, value))
                {
                    return;
                }

                Entity.DefaultWarnReceiptCount = value;
                OnPropertyChanged(nameof(DefaultWarnReceiptCount));
            }
        }

        /// <summary>
        /// For this reference type, object.Equals first checks for the same instance and then calls
        /// FieldSetting's own Equals. Whether a different but equal instance counts as unchanged
        /// therefore depends on that type.
        /// </summary>
        public FieldSetting FieldSetting
        {
            get => Entity.FieldSetting;
            set
            {
                if (Equals(Entity.FieldSetting, value))
                {
                    return;
                }

                // Only replacing the whole object passes through here. Changing members inside the
                // current instance skips this setter, so this wrapper sends no notification for
                // it.
                Entity.FieldSetting = value;
                OnPropertyChanged(nameof(FieldSetting));
            }
        }

        public bool IsMobilePhoneValidationEnabled
        {
            get => Entity.IsMobilePhoneValidationEnabled;
            set
            {
                if (Equals(Entity.IsMobilePhoneValidationEnabled, value))
                {
                    return;
                }

                Entity.IsMobilePhoneValidationEnabled = value;
                OnPropertyChanged(nameof(IsMobilePhoneValidationEnabled));
            }
        }

        /// <summary>
        /// The IsPublic flags here and below are each stored on their own, so enabling one public
        /// list leaves the others as they were.
        /// </summary>
        public bool IsPublicMemberCreationEnabled
        {
            get => Entity.IsPublicMemberCreationEnabled;
            set
            {
                if (Equals(Entity.IsPublicMemberCreationEnabled, value))
                {
                    return;
                }

                Entity.IsPublicMemberCreationEnabled = value;
                OnPropertyChanged(nameof(IsPublicMemberCreationEnabled));
            }
        }

        public bool IsPublicShopListEnabled
        {
            get => Entity.IsPublicShopListEnabled;
            set
            {
                if (Equals(Entity.IsPublicShopListEnabled, value))
                {
                    return;
                }

                Entity.IsPublicShopListEnabled = value;
                OnPropertyChanged(nameof(IsPublicShopListEnabled));
            }
        }

        public bool IsPublicCampaignListEnabled
        {
            get => Entity.IsPublicCampaignListEnabled;
            set
            {
                if (Equals(Entity.IsPublicCampaignListEnabled, value))
                {
                    return;
                }

                Entity.IsPublicCampaignListEnabled = value;
                OnPropertyChanged(nameof(IsPublicCampaignListEnabled));
            }
        }

        public bool IsPublicGiftListEnabled
        {
            get => Entity.IsPublicGiftListEnabled;
            set
            {
                if (Equals(Entity.IsPublicGiftListEnabled, value))
                {
                    return;
                }

                Entity.IsPublicGiftListEnabled = value;
                OnPropertyChanged(nameof(IsPublicGiftListEnabled));
            }
        }

        /// <summary>
        /// This flag and IsReceiptDuplicationCheckDisabled are separate fields; the wrapper neither
        /// combines them nor keeps them consistent.
        /// </summary>
        public bool IsNewReceiptCampaignCheckEnabled
        {
            get => Entity.IsNewReceiptCampaignCheckEnabled;
            set
            {
                if (Equals(Entity.IsNewReceiptCampaignCheckEnabled, value))
                {
                    return;
                }

                Entity.IsNewReceiptCampaignCheckEnabled = value;
                OnPropertyChanged(nameof(IsNewReceiptCampaignCheckEnabled));
            }
        }

        public bool IsReceiptDuplicationCheckDisabled
        {
            get => Entity.IsReceiptDuplicationCheckDisabled;
            set
            {
                if (Equals(Entity.IsReceiptDuplicationCheckDisabled, value))
                {
                    return;
                }

                Entity.IsReceiptDuplicationCheckDisabled = value;
                OnPropertyChanged(nameof(IsReceiptDuplicationCheckDisabled));
            }
        }

        /// <summary>
        /// Latitude carries no Range attribute, so validation sets no bounds on it. Assigning null
        /// clears it and notifies only if a number was stored before.
        /// </summary>
        public decimal? Latitude
        {
            get => Entity.Latitude;
            set
            {
                if (Equals(Entity.Latitude, value))
                {
                    return;
                }

                Entity.Latitude = value;
                OnPropertyChanged(nameof(Latitude));
            }
        }

        /// <summary>
        /// The only auto-property: its value lives on this wrapper, not on the entity. It never
        /// reaches the Mall entity, is lost with the wrapper, and is not derived from
        /// TimezoneOffsetToServer here.
        /// </summary>
        public DateTimeOffset LocalTime { get; set; }

        /// <summary>
        /// Logo and LogoVisualId are separate properties; setting one leaves the other unchanged.
        /// </summary>
        public string Logo
        {
            get => Entity.Logo;
            set
            {
                if (Equals(Entity.Logo, value))
                {
                    return;
                }

                Entity.Logo = value;
                OnPropertyChanged(nameof(Logo));
            }
        }

        public decimal? Longitude
        {
            get => Entity.Longitude;
            set
            {
                if (Equals(Entity.Longitude, value))
                {
                    return;
                }

                Entity.Longitude = value;
                OnPropertyChanged(nameof(Longitude));
            }
        }

        /// <summary>
        /// When validated, the name is limited to 80 characters; an 81-character name fails
        /// validation but is still written and notified by the setter.
        /// </summary>
        [NotNull, MaxLength(80)]
        public string Name
        {
            get => Entity.Name;
            set
            {
                if (Equals(Entity.Name, value))
                {
                    return;
                }

                Entity.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// An int with no unit or range stated in this code; the wrapper uses it in no calculation,
        /// including none for LocalTime.
        /// </summary>
        public int TimezoneOffsetToServer
        {
            get => Entity.TimezoneOffsetToServer;
            set
            {
                if (Equals(Entity.TimezoneOffsetToServer, value))
                {
                    return;
                }

                Entity.TimezoneOffsetToServer = value;
                OnPropertyChanged(nameof(TimezoneOffsetToServer));
            }
        }

        public string UpdatedBy
        {
            get => Entity.UpdatedBy;
            set
            {
                if (Equals(Entity.UpdatedBy, value))
                {
                    return;
                }

                Entity.UpdatedBy = value;
                OnPropertyChanged(nameof(UpdatedBy));
            }
        }

        /// <summary>
        /// Nullable, unlike CreatedDateTime: assigning null over a stored value is a change and
        /// notifies, and null over null returns early.
        /// </summary>
        public DateTime? UpdatedDateTime
        {
            get => Entity.UpdatedDateTime;
            set
            {
                if (Equals(Entity.UpdatedDateTime, value))
                {
                    return;
                }

                Entity.UpdatedDateTime = value;
                OnPropertyChanged(nameof(UpdatedDateTime));
            }
        }

        public bool IsCardNumberRequired
        {
            get => Entity.IsCardNumberRequired;
            set
            {
                if (Equals(Entity.IsCardNumberRequired, value))
                {
                    return;
                }

                Entity.IsCardNumberRequired = value;
                OnPropertyChanged(nameof(IsCardNumberRequired));
            }
        }

        public bool OfAgeControl
        {
            get => Entity.OfAgeControl;
            set
            {
                if (Equals(Entity.OfAgeControl, value))
                {
                    return;
                }

                Entity.OfAgeControl = value;
                OnPropertyChanged(nameof(OfAgeControl));
            }
        }

        /// <summary>
        /// Boxed Guid? values compare by their 16 bytes, and null differs from every Guid, so both
        /// setting and clearing the filter id count as changes.
        /// </summary>
        public Guid? AutoReportMemberFilterId
        {
            get => Entity.AutoReportMemberFilterId;
            set
            {
                if (Equals(Entity.AutoReportMemberFilterId, value))
                {
                    return;
                }

                Entity.AutoReportMemberFilterId = value;
                OnPropertyChanged(nameof(AutoReportMemberFilterId));
            }
        }

        /// <summary>
        /// Each survey image and position is a separate nullable int. Moving the greeting text
        /// means setting both X and Y, which produces two writes and two notifications.
        /// </summary>
        public int? SurveyStartingBackgroundImage
        {
            get => Entity.SurveyStartingBackgroundImage;
            set
            {
                if (Equals(Entity.SurveyStartingBackgroundImage, value))
                {
                    return;
                }

                Entity.SurveyStartingBackgroundImage = value;
                OnPropertyChanged(nameof(SurveyStartingBackgroundImage));
            }
        }

        public int? SurveyGreetingTextPositionX
        {
            get => Entity.SurveyGreetingTextPositionX;
            set
            {
                if (Equals(Entity.SurveyGreetingTextPositionX, value))
                {
                    return;
                }

                Entity.SurveyGreetingTextPositionX = value;
                OnPropertyChanged(nameof(SurveyGreetingTextPositionX));
            }
        }

        public int? SurveyGreetingTextPositionY
        {
            get => Entity.SurveyGreetingTextPositionY;
            set
            {
                if (Equals(Entity.SurveyGreetingTextPositionY, value))
                {
                    return;
                }

                Entity.SurveyGreetingTextPositionY = value;
                OnPropertyChanged(nameof(SurveyGreetingTextPositionY));
            }
        }

        /// <summary>
        /// The property keeps the same spelling as the entity member it reads, so the pass-through
        /// and the notified name stay in step.
        /// </summary>
        public int? SurveyEndingBackgorundImage
        {
            get => Entity.SurveyEndingBackgorundImage;
            set
            {
                if (Equals(Entity.SurveyEndingBackgorundImage, value))
                {
                    return;
                }

                Entity.SurveyEndingBackgorundImage = value;
                OnPropertyChanged(nameof(SurveyEndingBackgorundImage));
            }
        }

        public int? SurveyNextQuestionImage
        {
            get => Entity.SurveyNextQuestionImage;
            set
            {
                if (Equals(Entity.SurveyNextQuestionImage, value))
                {
                    return;
                }

                Entity.SurveyNextQuestionImage = value;
                OnPropertyChanged(nameof(SurveyNextQuestionImage));
            }
        }

        /// <summary>
        /// X and Y of the next-question image are independent: setting one to null while the other
        /// holds a number is stored as given.
        /// </summary>
        public int? SurveyNextQuestionImagePositionX
        {
            get => Entity.SurveyNextQuestionImagePositionX;
            set
            {
                if (Equals(Entity.SurveyNextQuestionImagePositionX, value))
                {
                    return;
                }

                Entity.SurveyNextQuestionImagePositionX = value;
                OnPropertyChanged(nameof(SurveyNextQuestionImagePositionX));
            }
        }

        public int? SurveyNextQuestionImagePositionY
        {
            get => Entity.SurveyNextQuestionImagePositionY;
            set
            {
                if (Equals(Entity.SurveyNextQuestionImagePositionY, value))
                {
                    return;
                }

                Entity.SurveyNextQuestionImagePositionY = value;
                OnPropertyChanged(nameof(SurveyNextQuestionImagePositionY));
            }
        }

        /// <summary>
        /// These navigation and printing flags after saving or registration are plain bools, and
        /// nothing in this wrapper makes them exclude one another.
        /// </summary>
        public bool ForRegisteredMemberFirstOpenTheNewReceiptScreen
        {
            get => Entity.ForRegisteredMemberFirstOpenTheNewReceiptScreen;
            set
            {
                if (Equals(Entity.ForRegisteredMemberFirstOpenTheNewReceiptScreen, value))
                {
                    return;
                }

                Entity.ForRegisteredMemberFirstOpenTheNewReceiptScreen = value;
                OnPropertyChanged(nameof(ForRegisteredMemberFirstOpenTheNewReceiptScreen));
            }
        }

        public bool OpenCampaignScreenAfterSavingReceipts
        {
            get => Entity.OpenCampaignScreenAfterSavingReceipts;
            set
            {
                if (Equals(Entity.OpenCampaignScreenAfterSavingReceipts, value))
                {
                    return;
                }

                Entity.OpenCampaignScreenAfterSavingReceipts = value;
                OnPropertyChanged(nameof(OpenCampaignScreenAfterSavingReceipts));
            }
        }

        public bool PrintLotteryCouponAfterSavingReceipts
        {
            get => Entity.PrintLotteryCouponAfterSavingReceipts;
            set
            {
                if (Equals(Entity.PrintLotteryCouponAfterSavingReceipts, value))
                {
                    return;
                }

                Entity.PrintLotteryCouponAfterSavingReceipts = value;
                OnPropertyChanged(nameof(PrintLotteryCouponAfterSavingReceipts));
            }
        }

        /// <summary>
        /// A nullable number the wrapper gives no meaning to; any int or null is stored, and equal
        /// values return early.
        /// </summary>
        public int? WhichScreenWillBeDisplayedAfterRegistration
        {
            get => Entity.WhichScreenWillBeDisplayedAfterRegistration;
            set
            {
                if (Equals(Entity.WhichScreenWillBeDisplayedAfterRegistration, value))
                {
                    return;
                }

                Entity.WhichScreenWillBeDisplayedAfterRegistration = value;
                OnPropertyChanged(nameof(WhichScreenWillBeDisplayedAfterRegistration));
            }
        }

        /// <summary>
        /// The flag and NewShopNotificationMails are stored separately; turning the flag on neither
        /// needs nor checks an address list here.
        /// </summary>
        public bool NewShopNotification
        {
            get => Entity.NewShopNotification;
            set
            {
                if (Equals(Entity.NewShopNotification, value))
                {
                    return;
                }

                Entity.NewShopNotification = value;
                OnPropertyChanged(nameof(NewShopNotification));
            }
        }

        public string NewShopNotificationMails
        {
            get => Entity.NewShopNotificationMails;
            set
            {
                if (Equals(Entity.NewShopNotificationMails, value))
                {
                    return;
                }

                Entity.NewShopNotificationMails = value;
                OnPropertyChanged(nameof(NewShopNotificationMails));
            }
        }

        /// <summary>
        /// The same flag-and-list pairing as NewShopNotification: the flag and
        /// GiftStockNotificationMails change and notify independently.
        /// </summary>
        public bool GiftStockNotification
        {
            get => Entity.GiftStockNotification;
            set
            {
                if (Equals(Entity.GiftStockNotification, value))
                {
                    return;
                }

                Entity.GiftStockNotification = value;
                OnPropertyChanged(nameof(GiftStockNotification));
            }
        }

        public string GiftStockNotificationMails
        {
            get => Entity.GiftStockNotificationMails;
            set
            {
                if (Equals(Entity.GiftStockNotificationMails, value))
                {
                    return;
                }

                Entity.GiftStockNotificationMails = value;
                OnPropertyChanged(nameof(GiftStockNotificationMails));
            }
        }

        /// <summary>
        /// Non-nullable, so unlike PushNotificationProvider this id cannot be cleared to null; any
        /// int is accepted.
        /// </summary>
        public int EmailProviderId
        {
            get => Entity.EmailProviderId;
            set
            {
                if (Equals(Entity.EmailProviderId, value))
                {
                    return;
                }

                Entity.EmailProviderId = value;
                OnPropertyChanged(nameof(EmailProviderId));
            }
        }

        /// <summary>
        /// Colours are free text; nothing here checks their format, so any string, null included,
        /// is stored.
        /// </summary>
        public string PrimaryColor
        {
            get => Entity.PrimaryColor;
            set
            {
                if (Equals(Entity.PrimaryColor, value))
                {
                    return;
                }

                Entity.PrimaryColor = value;
                OnPropertyChanged(nameof(PrimaryColor));
            }
        }

        public string SecondaryColor
        {
            get => Entity.SecondaryColor;
            set
            {
                if (Equals(Entity.SecondaryColor, value))
                {
                    return;
                }

                Entity.SecondaryColor = value;
                OnPropertyChanged(nameof(SecondaryColor));
            }
        }

        public int? LogoVisualId
        {
            get => Entity.LogoVisualId;
            set
            {
                if (Equals(Entity.LogoVisualId, value))
                {
                    return;
                }

                Entity.LogoVisualId = value;
                OnPropertyChanged(nameof(LogoVisualId));
            }
        }

        public int? WebReportLogoVisualId
        {
            get => Entity.WebReportLogoVisualId;
            set
            {
                if (Equals(Entity.WebReportLogoVisualId, value))
                {
                    return;
                }

                Entity.WebReportLogoVisualId = value;
                OnPropertyChanged(nameof(WebReportLogoVisualId));
            }
        }

        /// <summary>
        /// A plain int like EmailProviderId; the wrapper attaches no meaning or range to it.
        /// </summary>
        public int WebReportDashboard
        {
            get => Entity.WebReportDashboard;
            set
            {
                if (Equals(Entity.WebReportDashboard, value))
                {
                    return;
                }

                Entity.WebReportDashboard = value;
                OnPropertyChanged(nameof(WebReportDashboard));
            }
        }

        public bool NewGiftNotification
        {
            get => Entity.NewGiftNotification;
            set
            {
                if (Equals(Entity.NewGiftNotification, value))
                {
                    return;
                }

                Entity.NewGiftNotification = value;
                OnPropertyChanged(nameof(NewGiftNotification));
            }
        }

        /// <summary>
        /// The list is one string; nothing here splits it into addresses or checks each entry.
        /// </summary>
        public string NewGiftNotificationMails
        {
            get => Entity.NewGiftNotificationMails;
            set
            {
                if (Equals(Entity.NewGiftNotificationMails, value))
                {
                    return;
                }

                Entity.NewGiftNotificationMails = value;
                OnPropertyChanged(nameof(NewGiftNotificationMails));
            }
        }

        /// <summary>
        /// Stored independently of the Survey image and position fields; setting those does not
        /// change this flag.
        /// </summary>
        public bool SurveyHasDefined
        {
            get => Entity.SurveyHasDefined;
            set
            {
                if (Equals(Entity.SurveyHasDefined, value))
                {
                    return;
                }

                Entity.SurveyHasDefined = value;
                OnPropertyChanged(nameof(SurveyHasDefined));
            }
        }

        public bool InformationReceiptSectionIsVisible
        {
            get => Entity.InformationReceiptSectionIsVisible;
            set
            {
                if (Equals(Entity.InformationReceiptSectionIsVisible, value))
                {
                    return;
                }

                Entity.InformationReceiptSectionIsVisible = value;
                OnPropertyChanged(nameof(InformationReceiptSectionIsVisible));
            }
        }

        /// <summary>
        /// With two int bounds this uses RangeAttribute(int, int), so validation accepts 0 through
        /// 250 inclusive. 251 fails validation, yet the setter still stores it.
        /// </summary>
        [Range(0, 250)]
        public int CouponHeaderMaxLength
        {
            get => Entity.CouponHeaderMaxLength;
            set
            {
                if (Equals(Entity.CouponHeaderMaxLength, value))
                {
                    return;
                }

                Entity.CouponHeaderMaxLength = value;
                OnPropertyChanged(nameof(CouponHeaderMaxLength));
            }
        }

        /// <summary>
        /// Nullable with no range attribute: null and any int, negatives included, are stored.
        /// </summary>
        public int? MaximumNumberOfReceiptPerPerson
        {
            get => Entity.MaximumNumberOfReceiptPerPerson;
            set
            {
                if (Equals(Entity.MaximumNumberOfReceiptPerPerson, value))
                {
                    return;
                }

                Entity.MaximumNumberOfReceiptPerPerson = value;
                OnPropertyChanged(nameof(MaximumNumberOfReceiptPerPerson));
            }
        }

        /// <summary>
        /// Compared the same way as FieldSetting, so the result depends on MallSidebarSetting's own
        /// equality, and edits inside the instance raise nothing here.
        /// </summary>
        public MallSidebarSetting MallSidebarSetting
        {
            get => Entity.MallSidebarSetting;
            set
            {
                if (Equals(Entity.MallSidebarSetting, value))
                {
                    return;
                }

                Entity.MallSidebarSetting = value;
                OnPropertyChanged(nameof(MallSidebarSetting));
            }
        }

        public bool TroyIsEnabled
        {
            get => Entity.TroyIsEnabled;
            set
            {
                if (Equals(Entity.TroyIsEnabled, value))
                {
                    return;
                }

                Entity.TroyIsEnabled = value;
                OnPropertyChanged(nameof(TroyIsEnabled));
            }
        }

        /// <summary>
        /// When validated, this is limited to 32 characters, and a null value passes MaxLength.
        /// </summary>
        [MaxLength(32)]
        public string FacebookAppId
        {
            get => Entity.FacebookAppId;
            set
            {
                if (Equals(Entity.FacebookAppId, value))
                {
                    return;
                }

                Entity.FacebookAppId = value;
                OnPropertyChanged(nameof(FacebookAppId));
            }
        }

        /// <summary>
        /// The same 32-character validation limit and the same write-then-notify order as
        /// FacebookAppId.
        /// </summary>
        [MaxLength(32)]
        public string FacebookSecret
        {
            get => Entity.FacebookSecret;
            set
            {
                if (Equals(Entity.FacebookSecret, value))
                {
                    return;
                }

                Entity.FacebookSecret = value;
                OnPropertyChanged(nameof(FacebookSecret));
            }
        }

        public bool CanInformationUserResetMemberPassword
        {
            get => Entity.CanInformationUserResetMemberPassword;
            set
            {
                if (Equals(Entity.CanInformationUserResetMemberPassword, value))
                {
                    return;
                }

                Entity.CanInformationUserResetMemberPassword = value;
                OnPropertyChanged(nameof(CanInformationUserResetMemberPassword));
            }
        }

        public bool CanInformationUserResetAndSendMemberPassword
        {
            get => Entity.CanInformationUserResetAndSendMemberPassword;
            set
            {
                if (Equals(Entity.CanInformationUserResetAndSendMemberPassword, value))
                {
                    return;
                }

                Entity.CanInformationUserResetAndSendMemberPassword = value;
                OnPropertyChanged(nameof(CanInformationUserResetAndSendMemberPassword));
            }
        }

        /// <summary>
        /// A non-nullable Guid compared by value, so assigning a different instance that holds the
        /// same value returns early.
        /// </summary>
        public System.Guid ApiSecretKey
        {
            get => Entity.ApiSecretKey;
            set
            {
                if (Equals(Entity.ApiSecretKey, value))
                {
                    return;
                }

                Entity.ApiSecretKey = value;
                OnPropertyChanged(nameof(ApiSecretKey));
            }
        }

        /// <summary>
        /// Unlike the default receipt amounts, this has no Range attribute, so validation sets no
        /// lower bound. The scale-insensitive decimal comparison still applies.
        /// </summary>
        public decimal TroyMaximumLimit
        {
            get => Entity.TroyMaximumLimit;
            set
            {
                if (Equals(Entity.TroyMaximumLimit, value))
                {
                    return;
                }

                Entity.TroyMaximumLimit = value;
                OnPropertyChanged(nameof(TroyMaximumLimit));
            }
        }

        public bool DigitalPermitIsEnabled
        {
            get => Entity.DigitalPermitIsEnabled;
            set
            {
                if (Equals(Entity.DigitalPermitIsEnabled, value))
                {
                    return;
                }

                Entity.DigitalPermitIsEnabled = value;
                OnPropertyChanged(nameof(DigitalPermitIsEnabled));
            }
        }

        public bool MemberStatusChangedNotification
        {
            get => Entity.MemberStatusChangedNotification;
            set
            {
                if (Equals(Entity.MemberStatusChangedNotification, value))
                {
                    return;
                }

                Entity.MemberStatusChangedNotification = value;
                OnPropertyChanged(nameof(MemberStatusChangedNotification));
            }
        }

        /// <summary>
        /// As with the other notification lists, the addresses are one string, stored without
        /// parsing.
        /// </summary>
        public string MemberStatusChangedNotificationMails
        {
            get => Entity.MemberStatusChangedNotificationMails;
            set
            {
                if (Equals(Entity.MemberStatusChangedNotificationMails, value))
                {
                    return;
                }

                Entity.MemberStatusChangedNotificationMails = value;
                OnPropertyChanged(nameof(MemberStatusChangedNotificationMails));
            }
        }

        /// <summary>
        /// Held as one string; nothing here splits it into separate codes or checks them.
        /// </summary>
        public string AcceptablePhoneCodes
        {
            get => Entity.AcceptablePhoneCodes;
            set
            {
                if (Equals(Entity.AcceptablePhoneCodes, value))
                {
                    return;
                }

                Entity.AcceptablePhoneCodes = value;
            }
        }

        /// <summary>
        /// Nullable, so null and each int value are distinct; moving from null to a number writes
        /// and notifies.
        /// </summary>
        public int? PushNotificationProvider
        {
            get => Entity.PushNotificationProvider;
            set
            {
                if (Equals(Entity.PushNotificationProvider, value))
                {
                    return;
                }

                Entity.PushNotificationProvider = value;
                OnPropertyChanged(nameof(PushNotificationProvider));
            }
        }
    }
}
