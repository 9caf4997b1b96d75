/*
 * Gift record used in Excel import and export and in storage, its handling marked by attributes.
 * ExcelOrder numbers run from 0 to 5 across Name, Points, StockCount, GivenStock, AvailableStock
 * and IsActive. ExcelImportNotNull marks Name, Points and IsActive. ReadOnly and NotSqlColumn flag
 * the computed stock and display members. The rest carry ExcelIgnore, ExcelImportIgnore, both, or
 * no attribute at all.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class Gift : IExcelImportable
    {
        /// <summary>
        /// Carries ExcelOrder 3 but is excluded from import, like the other stock figures except
        /// StockCount.
        /// </summary>
        [ReadOnly]
        [ExcelOrder(3)]
        [ExcelImportIgnore]
        public int? GivenStock { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public int Id { get; set; }

        /// <summary>
        /// Name and Points are the first two ordered columns, and both are flagged
        /// ExcelImportNotNull.
        /// </summary>
        [ExcelOrder(0)]
        [ExcelImportNotNull]
        public string Name { get; set; }

        [ExcelOrder(1)]
        [ExcelImportNotNull]
        public decimal Points { get; set; }

        [ReadOnly]
        [ExcelOrder(2)]
        public int? StockCount { get; set; }

        /// <summary>
        /// Carries both ExcelImportNotNull and ReadOnly, and is the last ordered column at 5.
        /// </summary>
        [ExcelOrder(5)]
        [ExcelImportNotNull]
        [ReadOnly]
        public bool IsActive { get; set; }

        /// <summary>
        /// ReadOnly and excluded from Excel in both directions.
        /// </summary>
        [ReadOnly]
        [ExcelIgnore]
        [ExcelImportIgnore]
        public int? TodayGivenStock { get; set; }

        #region NotExcelFields

        [ExcelIgnore]
        [ExcelImportIgnore]
        public int? VisualId { get; set; }

        /// <summary>
        /// Flagged NotSqlColumn as well as excluded from both Excel directions.
        /// </summary>
        [ExcelImportIgnore]
        [NotSqlColumn]
        [ExcelIgnore]
        public List<Tag> Tags { get; set; }

        /// <summary>
        /// 0-None(Expirationsız), 1-KazanımTarihinden[N]GünSonra, 2-hediyeKazandırmaEkranından, 3-hediyelerListesiEkranından
        /// </summary>
        [ExcelIgnore]
        [ExcelImportIgnore]
        public int ExpirationType { get; set; }

        /// <summary>
        /// Kullanılma tipini de kapsıyoruz burada (divide a parametreleri gönderilerek).
        /// date-daySelectedDateKey;day,hour-day,hour;hour,minute-hour,minute
        /// candrawtype-divide-drawingActive = true;divideMax = divideMaxSelectedDynamicKey;divideMin = divideMinSelectedDynamicKey;divideType = divideTypeSelectedDynamicKey
        /// giftgive-giftGiveType-value=dynamicGiftGiveType;maxGiveCount=value;giveConfirm=value
        /// spin-gameSpinType-value=dynamicGameSpinType;maxSpinCount=value;spinConfirm=value
        /// </summary>
        [ExcelIgnore]
        [ExcelImportIgnore]
        public string ExpirationDay { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public bool AutomaticRevokeUnapprovedCouponOnExpire { get; set; }
        #endregion

        /// <summary>
        /// Carries ExcelIgnore only, not ExcelImportIgnore, the same as CouponTerms, ShortName and
        /// the four custom field properties.
        /// </summary>
        [ExcelIgnore]
        /// <summary>
        /// Hediyenin ayrıntısı açıklama
        /// </summary>
        public string Details { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public Guid? MemberFilterId { get; set; }

        [ExcelIgnore]
        /// <summary>
        /// Kupon Kullanım Koşulları
        /// </summary>
        public string CouponTerms { get; set; }

        [ExcelIgnore]
        //Kupon Kısa İsmi
        public string ShortName { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        /// <summary>
        /// Hediyenin Entegrasyon API de çekildiğinde hangi sırada kullanıcıya gösterileceği
        /// </summary>
        public int IntegrationVisibilityOrder { get; set; }

        [ReadOnly]
        [ExcelIgnore]
        [ExcelImportIgnore]
        public int QuotaGiftId { get; set; }

        /// <summary>
        /// ReadOnly and ordered 4, between GivenStock and IsActive.
        /// </summary>
        [ReadOnly]
        [ExcelOrder(4)]
        [ExcelImportIgnore]
        public int? AvailableStock { get; set; }

        [ReadOnly]
        [ExcelIgnore]
        [ExcelImportIgnore]
        public int? TodayAvailableQuantity { get; set; }

        [ReadOnly]
        [ExcelIgnore]
        [ExcelImportIgnore]
        public int? TodayAvailableQuantityFromQuotas { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public int CampaignId { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public string CreatedBy { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Hediyenin ayrıntısına excelden girilen ek bir başlık koyabilmek için 1.
        /// </summary>
        [ExcelIgnore]
        public string CustomField1Title { get; set; }

        /// <summary>
        /// Hediyenin ayrıntısına excelden girilen 1. başlığa ek veri koyabilmek için
        /// </summary>
        [ExcelIgnore]
        public string CustomField1Value { get; set; }

        /// <summary>
        /// Hediyenin ayrıntısına excelden girilen ek bir başlık koyabilmek için 2.
        /// </summary>
        [ExcelIgnore]
        public string CustomField2Title { get; set; }

        /// <summary>
        /// Hediyenin ayrıntısına excelden girilen 2. başlığa ek veri koyabilmek için
        /// </summary>
        [ExcelIgnore]
        public string CustomField2Value { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public string UpdatedBy { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        /// Returns the lowercase type name "gift". ToLower uses the current culture, which leaves
        /// these letters unchanged.
        /// </summary>
        public string BulkInsertPath()
        {
            return "Gift".ToLower();
        }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public Guid? ImportId { get; set; }

        /// <summary>
        /// Has no attributes at all, like DetailImageVisualId.
        /// </summary>
        public decimal? MarketPrice { get; set; }

        [ExcelIgnore]
        public bool ReusableSerialNumber { get; set; }

        [ExcelIgnore]
        public int BoostMultiplier { get; set; }

        [ExcelIgnore]
        public DateTime? ActivationStartDateTime { get; set; }

        [ExcelIgnore]
        public DateTime? ActivationEndDateTime { get; set; }

        [ExcelIgnore]
        public int ActivationType { get; set; }

        [ExcelIgnore]
        public bool ManualActivationStatus { get; set; }

        [ExcelIgnore]
        public int Type { get; set; }

        [ExcelIgnore]
        public int TroyGainType { get; set; }

        public int? DetailImageVisualId { get; set; }

        [ExcelIgnore]
        public int CustomSerialNumberDistributionType { get; set; }

        /// <summary>
        /// IsMatchedMemberFilter and Images are both ReadOnly and NotSqlColumn, and neither has an
        /// Excel attribute.
        /// </summary>
        [ReadOnly]
        [NotSqlColumn]
        public bool IsMatchedMemberFilter { get; set; }

        [ReadOnly]
        [NotSqlColumn]
        public List<ObjectImageDto> Images { get; set; }

        [ExcelIgnore]
        public bool CouponPrintingConfirmation { get; set; }
    }
}
