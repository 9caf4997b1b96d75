/*
 * Supplies the option lists that screens and messages bind to: one lazily created instance holds
 * label/value entries built from enums, fixed label/value arrays, day and month names from the
 * current culture, and maps of bracketed placeholders, while a static color table sits beside it.
 * Field initializers build most lists once, when the instance is first created, and then the
 * private constructor fills the hour and five-minute lists. Nationalities, receipt limits,
 * cultures, per-trigger SMS placeholders and quota periods are instead recomputed on every read,
 * so they follow the culture current at the time of each call. From outside the class the instance
 * is reached through Instance, because the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using LocalizationService;


namespace Models
{
    /// <summary>
    /// Most members below share one shape: an enum's values become entries whose label is the
    /// member name and whose value is the member cast to int. Enum.GetValues is evaluated once, but
    /// each Select is deferred, so every enumeration of such a property creates fresh entry
    /// objects.
    /// </summary>
    public class Dictionaries
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses its thread-safe default mode, so the private
        /// constructor runs at most once even under concurrent first access. Field initializers
        /// that read the current culture therefore capture the culture of whichever thread touches
        /// Instance first.
        /// </summary>
        private static readonly Lazy<Dictionaries> Lazy = new(() => new Dictionaries());

        /// <summary>
        /// Static, so it is built with the type and needs no instance. Ids run 0 to 19 in order,
        /// and Ids 0 and 15 carry the same color string, so looking up by color does not yield a
        /// single entry.
        /// </summary>
        public static IEnumerable<MaterialColorEntity> MaterialColorList { get; } = new List<MaterialColorEntity>
        {
            new() { Id = 0, Name = "Default", Color = "#FF9800" },
            new() { Id = 1, Name = "Red", Color = "#f44336" },
            new() { Id = 2, Name = "Pink", Color = "#E91E63" },
            new() { Id = 3, Name = "Purple", Color = "#9C27B0" },
            new() { Id = 4, Name = "DeepPurple", Color = "#673AB7" },
            new() { Id = 5, Name = "Indigo", Color = "#3F51B5" },
            new() { Id = 6, Name = "Blue", Color = "#2196F3" },
            new() { Id = 7, Name = "LightBlue", Color = "#03A9F4" },
            new() { Id = 8, Name = "Cyan", Color = "#00BCD4" },
            new() { Id = 9, Name = "Teal", Color = "#009688" },
            new() { Id = 10, Name = "Green", Color = "#4CAF50" },
            new() { Id = 11, Name = "LightGreen", Color = "#8BC34A" },
            new() { Id = 12, Name = "Lime", Color = "#CDDC39" },
            new() { Id = 13, Name = "Yellow", Color = "#FFEB3B" },
            new() { Id = 14, Name = "Amber", Color = "#FFC107" },
            new() { Id = 15, Name = "Orange", Color = "#FF9800" },
            new() { Id = 16, Name = "DeepOrange", Color = "#FF5722" },
            new() { Id = 17, Name = "Brown", Color = "#795548" },
            new() { Id = 18, Name = "Grey", Color = "#9E9E9E" },
            new() { Id = 19, Name = "BlueGrey", Color = "#607D8B" }
        };

        /// <summary>
        /// Entry values are the enum's underlying values cast to int, not list positions.
        /// Enum.GetValues returns members sorted by value rather than by declaration order.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> CampaignType { get; } =
            Enum.GetValues(typeof(CampaignType)).Cast<CampaignType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> GiftQuotaCalculatingType { get; } =
            Enum.GetValues(typeof(GiftQuotaCalculationType)).Cast<GiftQuotaCalculationType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// Unlike its neighbours, each label is prefixed, so a member named X gets the label
        /// ExpirationType_X.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> ExpirationType { get; } =
            Enum.GetValues(typeof(ExpirationType)).Cast<ExpirationType>()
                .Select(x => new MultiLanguageDictionaryEntry($"ExpirationType_{x}", (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> SelectType { get; } =
            Enum.GetValues(typeof(SelectType)).Cast<SelectType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> GiftType { get; } =
            Enum.GetValues(typeof(GiftType)).Cast<GiftType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));


        public IEnumerable<MultiLanguageDictionaryEntry> GiftTroyGainType { get; } =
            Enum.GetValues(typeof(GiftTroyGainType)).Cast<GiftTroyGainType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));


        public IEnumerable<MultiLanguageDictionaryEntry> TransactionType { get; } =
            Enum.GetValues(typeof(TransactionType)).Cast<TransactionType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> CustomSerialNumberDistributionType { get; } =
            Enum.GetValues(typeof(CustomSerialNumberDistributionType)).Cast<CustomSerialNumberDistributionType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// A "-" entry with a null value is placed before the provider values, so a binding can
        /// hold no provider. Concat is lazy too, so that first entry object is reused while the
        /// enum entries are rebuilt on each enumeration.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> PushNotificationProviders { get; } =
            new List<MultiLanguageDictionaryEntry>
            {
                new("-", null)
            }.Concat(Enum.GetValues(typeof(PushNotificationProvider)).Cast<PushNotificationProvider>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x)));

        /// <summary>
        /// Built from the BestOfGroup enum despite the property's name.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> GroupType { get; } =
            Enum.GetValues(typeof(BestOfGroup)).Cast<BestOfGroup>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> CustomerIsActives { get; } =
            Enum.GetValues(typeof(CustomerIsActives)).Cast<CustomerIsActives>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// DayNames always has seven items and starts at Sunday, so the keys 0 to 6 line up with
        /// the numeric values of System.DayOfWeek. Names come from the culture current when the
        /// instance was created and do not change later.
        /// </summary>
        public Dictionary<int, string> DaysOfWeek { get; } =
            CultureInfo.CurrentCulture.DateTimeFormat.DayNames.Select((value, index) => new { value, index })
                .ToDictionary(x => x.index, x => x.value);

        /// <summary>
        /// Keys are index + 1, so January becomes 1. MonthNames always has 13 items, so there is
        /// also a key 13, whose value is an empty string for 12-month calendars.
        /// </summary>
        public Dictionary<int, string> MonthOfYear { get; } =
            CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Select((value, index) => new { value, index })
                .ToDictionary(x => x.index + 1, x => x.value);

        /// <summary>
        /// The "-" entry with value -1 comes first, ahead of the enum values, so it never collides
        /// with a real member whose value is 0 or more.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> Education { get; } = new List<MultiLanguageDictionaryEntry>
        {
            new("-", -1)
        }.Concat(Enum.GetValues(typeof(Education)).Cast<Education>()
            .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x)));

        public IEnumerable<MultiLanguageDictionaryEntry> WhichScreenWillBeDisplayedAfterRegistration { get; } =
            Enum.GetValues(typeof(WhichScreenWillBeDisplayedAfterRegistration))
                .Cast<WhichScreenWillBeDisplayedAfterRegistration>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// Fixed entries: "-" is -1, Female 0, Male 1. MaritalStatus and WorkArea follow the same
        /// -1/0/1 pattern.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> Gender { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("-", -1),
            new MultiLanguageDictionaryEntry("Female", 0),
            new MultiLanguageDictionaryEntry("Male", 1)
        };

        /// <summary>
        /// Fixed two-entry list: White is 0, Black is 1.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> Colors { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("White", 0),
            new MultiLanguageDictionaryEntry("Black", 1)
        };

        /// <summary>
        /// The boolean value is true only for the after-quota choice, so a bound bool property
        /// holds true when the calculation follows the quota.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> IsToBeCalculatedAfterQuota { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("CalculateBeforeQuota", false),
            new MultiLanguageDictionaryEntry("CalculateAfterQuota", true)
        };

        /// <summary>
        /// Created empty here and filled by InitHours from the constructor; instance field
        /// initializers run before the constructor body, so the list already exists when it is
        /// filled. It is an exposed mutable IList on a single shared instance, so any caller's Add
        /// or Remove is seen by every later reader.
        /// </summary>
        public IList<MultiLanguageDictionaryEntry> Hours { get; } = new List<MultiLanguageDictionaryEntry>();

        /// <summary>
        /// Values are boxed UserLevel enum values, not ints as in most other lists, so a comparison
        /// against an int will not match them.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> UserLevels { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("InformationUser", UserLevel.InformationUser),
            new MultiLanguageDictionaryEntry("MallManager", UserLevel.MallManager)
        };

        public IEnumerable<MultiLanguageDictionaryEntry> MaritalStatus { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("-", -1),
            new MultiLanguageDictionaryEntry("Single", 0),
            new MultiLanguageDictionaryEntry("Married", 1)
        };

        /// <summary>
        /// Built from the MaterialColors enum; it is separate from the static MaterialColorList,
        /// which carries the color strings.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> TagsColor { get; } =
            Enum.GetValues(typeof(MaterialColors)).Cast<MaterialColors>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> WebReportDashboards { get; } =
            Enum.GetValues(typeof(WebReportDashboard)).Cast<WebReportDashboard>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// Filled by InitMinutesPerFive from the constructor, with the same shared, mutable
        /// behaviour as Hours.
        /// </summary>
        public IList<MultiLanguageDictionaryEntry> MinutesPerFive { get; } =
            new List<MultiLanguageDictionaryEntry>();

        /// <summary>
        /// Three-state choice: "-" maps to null, Yes to true and No to false, for nullable bool
        /// bindings.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> NullYesNo { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("-", null),
            new MultiLanguageDictionaryEntry("Yes", true),
            new MultiLanguageDictionaryEntry("No", false)
        };

        public IEnumerable<MultiLanguageDictionaryEntry> AutomaticOrBlank { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Automatic", true),
            new MultiLanguageDictionaryEntry("Blank", false)
        };

        public IEnumerable<MultiLanguageDictionaryEntry> ExtraPointTypes { get; } =
            Enum.GetValues(typeof(ExtraPointType)).Cast<ExtraPointType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> PointGainType { get; } =
            Enum.GetValues(typeof(PointGainType)).Cast<PointGainType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> ReceiptAvailability { get; } =
            Enum.GetValues(typeof(ReceiptAvailability)).Cast<ReceiptAvailability>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> ScopeType { get; } =
            Enum.GetValues(typeof(ScopeType)).Cast<ScopeType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> TimePeriod { get; } =
            Enum.GetValues(typeof(TimePeriod)).Cast<TimePeriod>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> CampaignIntegration { get; } =
            Enum.GetValues(typeof(CampaignIntegration)).Cast<CampaignIntegration>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> SmsTriggerType { get; } =
            Enum.GetValues(typeof(SmsTriggerType)).Cast<SmsTriggerType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        public IEnumerable<MultiLanguageDictionaryEntry> PushTriggerType { get; } =
            Enum.GetValues(typeof(PushTriggerType)).Cast<PushTriggerType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));


        /// <summary>
        /// Maps each TriggerPlaceholder member to its name in square brackets, the token form used
        /// in message text. ToDictionary needs distinct keys, so two members sharing a value would
        /// produce a repeated name and make construction throw. EmailPlaceholders and
        /// SmsPlaceholders below follow the same pattern.
        /// </summary>
        public Dictionary<string, string> TriggerPlaceholders { get; } = Enum
            .GetValues(typeof(TriggerPlaceholder)).Cast<TriggerPlaceholder>().Select(x =>
                new MultiLanguageDictionaryEntry(x.ToString(), x.ToString()))
            .ToDictionary(x => x.Key, y => "[" + y.Name + "]");

        public Dictionary<string, string> EmailPlaceholders { get; } = Enum.GetValues(typeof(EmailPlaceholder))
            .Cast<EmailPlaceholder>()
            .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), x.ToString())).ToDictionary(x => x.Key,
                y => "[" + y.Name + "]");

        public Dictionary<string, string> SmsPlaceholders { get; } = Enum
            .GetValues(typeof(SmsPlaceholder)).Cast<SmsPlaceholder>().Select(x =>
                new MultiLanguageDictionaryEntry(x.ToString(), x.ToString()))
            .ToDictionary(x => x.Key, y => "[" + y.Name + "]");

        /// <summary>
        /// The booleans are inverted: the "Printed" label carries false and "NotPrinted" carries
        /// true. RevokeTheCouponIsPrinted, just below, maps the same labels the other way round.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> WillCouponBePrinted { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Printed", false),
            new MultiLanguageDictionaryEntry("NotPrinted", true)
        };
        
        public IEnumerable<MultiLanguageDictionaryEntry> RevokeTheCouponIsPrinted { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Printed", true),
            new MultiLanguageDictionaryEntry("NotPrinted", false)
        };
        
        /// <summary>
        /// Same -1/0/1 pattern as Gender, with "-" at -1.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> WorkArea { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("-", -1),
            new MultiLanguageDictionaryEntry("Private", 0),
            new MultiLanguageDictionaryEntry("Public", 1)
        };

        public IEnumerable<MultiLanguageDictionaryEntry> YesNo { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Yes", true),
            new MultiLanguageDictionaryEntry("No", false)
        };

        public IEnumerable<MultiLanguageDictionaryEntry> ShowHide { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Show", true),
            new MultiLanguageDictionaryEntry("Hide", false)
        };

        public IEnumerable<MultiLanguageDictionaryEntry> ActivePassive { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Active", true),
            new MultiLanguageDictionaryEntry("Passive", false)
        };

        /// <summary>
        /// Fixed int values 0 to 2 in order; a stored value outside that range has no matching
        /// label.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> Proxy { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("None", 0),
            new MultiLanguageDictionaryEntry("Windows", 1),
            new MultiLanguageDictionaryEntry("ManuallySpecified", 2)
        };

        /// <summary>
        /// Inverse of YesNo: Yes carries false and No carries true, for bool settings whose meaning
        /// is the opposite of their label.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> YesNoReverse { get; } = new[]
        {
            new MultiLanguageDictionaryEntry("Yes", false),
            new MultiLanguageDictionaryEntry("No", true)
        };

        /// <summary>
        /// Read once, when the instance is built; it holds whatever SourceResources.CountryCodeList
        /// returned at that moment.
        /// </summary>
        public IEnumerable<CountryCode> CountryCodeList { get; } = SourceResources.CountryCodeList;

        /// <summary>
        /// Only entry point to the instance members; the first read runs the factory and later
        /// reads return the same object.
        /// </summary>
        public static Dictionaries Instance => Lazy.Value;

        /// <summary>
        /// Runs after every field initializer, so both lists it fills are already allocated. It is
        /// called only once, through the Lazy factory, so the entries are never added twice.
        /// </summary>
        private Dictionaries()
        {
            InitHours();
            InitMinutesPerFive();
        }

        /// <summary>
        /// Computed on every read: each specific culture is mapped to its region, and the region's
        /// English name is used as both key and value. Several cultures share a region (for example
        /// en-US and es-US both give the United States), so the ContainsKey check keeps the first
        /// one and prevents Add from throwing on a repeated key.
        /// </summary>
        public Dictionary<string, string> Nationality
        {
            get
            {
                Dictionary<string, string> nationalityDictionary = new();
                foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    RegionInfo region = new(culture.Name);

                    if (!nationalityDictionary.ContainsKey(region.EnglishName))
                        nationalityDictionary.Add(region.EnglishName, region.EnglishName);
                }

                // The names are ordered by key, and the sorted sequence is copied into a new
                // dictionary before it is returned.
                return nationalityDictionary.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Same walk over regions as Nationality, but each item pairs the region's DisplayName,
        /// which follows the current UI culture, with its English name. Repeats are dropped by
        /// comparing Value against the English name, and the list is sorted by Name, so its order
        /// changes with the UI language.
        /// </summary>
        public List<NameValue> NationalityNameValue
        {
            get
            {
                List<NameValue> nationalityList = new();
                foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    RegionInfo region = new(culture.Name);

                    // All scans the whole list for each culture, so the work grows with the square
                    // of the number of distinct regions; it is redone on every read.
                    if (nationalityList.All(x => x.Value != region.EnglishName))
                        nationalityList.Add(new NameValue(region.DisplayName, region.EnglishName));
                }

                return nationalityList.OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Built on each read so that the "Unlimited" label is translated for the culture current
        /// at call time. The first entry is that label mapped to null; the rest are "14" through
        /// "0" mapped to 14 through 0.
        /// </summary>
        public Dictionary<string, int?> MaximumNumberOfReceiptsInADayValues
        {
            get
            {
                Dictionary<string, int?> receiptsValues = new()
                {
                    { Globalization.Translate("Unlimited", Thread.CurrentThread.CurrentCulture), null }
                };
                // Counting down from 14 puts the largest limits first after Unlimited, giving 16
                // entries in all.
                for (var i = 14; i >= 0; i--)
                {
                    receiptsValues.Add(i.ToString(), i);
                }

                return receiptsValues;
            }
        }

        /// <summary>
        /// Seven fixed cultures, keyed by DisplayName and valued by culture name (for example
        /// en-US). DisplayName depends on the current UI culture, so the keys differ between
        /// languages while the values stay the same. A new dictionary is returned on each read.
        /// </summary>
        public Dictionary<string, string> Cultures
        {
            get
            {
                CultureInfo enUS = CultureInfo.GetCultureInfo("en-US");
                CultureInfo trTR = CultureInfo.GetCultureInfo("tr-TR");
                CultureInfo deDE = CultureInfo.GetCultureInfo("de-DE");
                CultureInfo frFR = CultureInfo.GetCultureInfo("fr-FR");
                CultureInfo ruRU = CultureInfo.GetCultureInfo("ru-RU");
                CultureInfo ukUA = CultureInfo.GetCultureInfo("uk-UA");
                CultureInfo arSA = CultureInfo.GetCultureInfo("ar-SA");

                return new Dictionary<string, string>
                {
                    { enUS.DisplayName, enUS.Name },
                    { trTR.DisplayName, trTR.Name },
                    { deDE.DisplayName, deDE.Name },
                    { frFR.DisplayName, frFR.Name },
                    { ruRU.DisplayName, ruRU.Name },
                    { ukUA.DisplayName, ukUA.Name },
                    { arSA.DisplayName, arSA.Name }
                };
            }
        }

        /// <summary>
        /// Maps a trigger type's int value to the placeholder tokens allowed in its message, each
        /// formatted like TriggerPlaceholders. Every list starts with the same ten contact and
        /// address fields, and some triggers add more. The whole map is rebuilt on each read, and
        /// the indexer throws KeyNotFoundException for any trigger type not listed here.
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> SmsTriggerPlaceholders
        {
            get
            {
                // The enum is qualified with Models because this class has a property named
                // SmsTriggerType, which would otherwise be found first when the name is looked up
                // inside the class.
                Dictionary<int, Dictionary<string, string>> triggerPlaceholders = new()
                {
                    {
                        (int)Models.SmsTriggerType.ClickToDigitalPermit, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.Password.ToString()),
                            new(TriggerPlaceholder.DynamicCode.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    }
                    ,
                    {
                        (int)Models.SmsTriggerType.PendingReceiptComplete, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.Password.ToString()),
                            new(TriggerPlaceholder.DynamicCode.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.GivingACoupon, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.DynamicCode.ToString()),
                            new(TriggerPlaceholder.GiftName.ToString()),
                            new(TriggerPlaceholder.GiftCustomSerialNumber.ToString()),
                            new(TriggerPlaceholder.CouponNumbers.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.RevokingACoupon, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.DynamicCode.ToString()),
                            new(TriggerPlaceholder.GiftName.ToString()),
                            new(TriggerPlaceholder.GiftCustomSerialNumber.ToString()),
                            new (TriggerPlaceholder.CouponNumbers.ToString()),
                            new (TriggerPlaceholder.RevokingDescription.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.NewMemberRegistration, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.MemberUpdate, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.PendingReceiptReject, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.PendingReceiptRejectReason.ToString()),
                            new(TriggerPlaceholder.PendingReceiptRejectDescription.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.PendingReceiptApproved, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.DynamicCode.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    },
                    {
                        (int)Models.SmsTriggerType.RevokingAReceipt, new MultiLanguageDictionaryEntry[]
                        {
                            new(TriggerPlaceholder.MobilePhone.ToString()),
                            new(TriggerPlaceholder.Name.ToString()),
                            new(TriggerPlaceholder.Surname.ToString()),
                            new(TriggerPlaceholder.CrypticMobilePhone.ToString()),
                            new(TriggerPlaceholder.CardNumber.ToString()),
                            new(TriggerPlaceholder.EMail.ToString()),
                            new(TriggerPlaceholder.Address.ToString()),
                            new(TriggerPlaceholder.FormNumber.ToString()),
                            new(TriggerPlaceholder.CityName.ToString()),
                            new(TriggerPlaceholder.CountyName.ToString()),
                            new(TriggerPlaceholder.DynamicCode.ToString()),
                            new(TriggerPlaceholder.ReceiptShopBoardName.ToString()),
                            new(TriggerPlaceholder.ReceiptAmount.ToString()),
                            new(TriggerPlaceholder.ReceiptNumber.ToString()),
                            new(TriggerPlaceholder.ReceiptDate.ToString()),
                            new(TriggerPlaceholder.RevokingDescription.ToString())
                        }.ToDictionary(x => x.Key, y => "[" + y.Name + "]")
                    }
                };

                // Nine trigger types are keyed. Only ClickToDigitalPermit and
                // PendingReceiptComplete add Password, giving 12 tokens each; RevokingAReceipt has
                // the most at 16 (the ten shared fields, DynamicCode, four receipt fields and
                // RevokingDescription).
                return triggerPlaceholders;
            }
        }


        /// <summary>
        /// Each TimePeriod member becomes an entry labelled with its name plus "_Quota", and the
        /// list is rebuilt on each read.
        /// </summary>
        public IEnumerable<MultiLanguageDictionaryEntry> TimePeriodQuota
        {
            get
            {
                var quotaPeriods = Enum.GetValues(typeof(TimePeriod)).Cast<TimePeriod>()
                    .Select(x => new MultiLanguageDictionaryEntry($"{x}_Quota", (int)x)).ToList();
                // Drops whichever member Enum.GetValues returns first, which is the one with the
                // lowest value. The enum must have at least one member, or RemoveAt throws
                // ArgumentOutOfRangeException.
                quotaPeriods.RemoveAt(0);
                return quotaPeriods;
            }
        }

        /// <summary>
        /// Adds 24 entries, 0 through 23, with two-digit labels: i = 7 gives label "07" and value
        /// 7, and i = 15 gives "15" and 15.
        /// </summary>
        private void InitHours()
        {
            // The literal 00 is just the int 0; the "0" prefix in the label supplies the padding
            // for single digits.
            for (var i = 00; i < 10; i++)
            {
                Hours.Add(new MultiLanguageDictionaryEntry($"0{i}", i));
            }

            for (var i = 10; i < 24; i++)
            {
                Hours.Add(new MultiLanguageDictionaryEntry(i.ToString(), i));
            }
        }

        /// <summary>
        /// Adds 12 entries in steps of five, 0 through 55, with two-digit labels.
        /// </summary>
        private void InitMinutesPerFive()
        {
            // Only i = 0 and 1 need padding: "0" + 0 gives "00" and "0" + 5 gives "05", while the
            // values stay 0 and 5.
            for (var i = 0; i < 2; i++)
            {
                MinutesPerFive.Add(new MultiLanguageDictionaryEntry("0" + (i * 5), i * 5));
            }

            // From i = 2 on, i * 5 already has two digits: i = 2 gives "10" and i = 11 gives "55",
            // the last entry.
            for (var i = 2; i < 12; i++)
            {
                MinutesPerFive.Add(new MultiLanguageDictionaryEntry((i * 5).ToString(), i * 5));
            }
        }
    }
}
