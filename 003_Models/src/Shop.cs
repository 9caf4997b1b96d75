/*
 * Describes a shop in a mall, with its identity, contact data, receipt limits, visuals, activity
 * state and sector membership, and implements IExcelImportable for spreadsheet import. BoardName
 * is the key and, like CompanyName and IsActive, carries ExcelImportNotNull. Sectors appear in
 * three forms: ExcelSectors as one string, Sectors as objects and SectorNames as an array, each
 * with a different mix of attributes. DisplayName is computed, and several members are marked
 * NotSqlColumn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class Shop : IExcelImportable
    {
        [Key]
        [ExcelImportNotNull]
        public string BoardName { get; set; }

        [ExcelImportNotNull]
        public string CompanyName { get; set; }

        [ExcelImportIgnore]
        public String CreatedBy { get; set; }

        [ExcelImportIgnore]
        public DateTime CreatedDateTime { get; set; }

        [ExcelImportNotNull]
        public bool IsActive { get; set; }

        [ExcelImportIgnore]
        public string MallCode { get; set; }

        /// <summary>
        /// Both receipt amount limits are nullable, so a shop may set either, both or neither.
        /// </summary>
        public decimal? MaxReceiptAmount { get; set; }

        public decimal? WarnReceiptAmount { get; set; }

        public string Location { get; set; }

        public string Phone { get; set; }

        public string EMail { get; set; }

        public string Web { get; set; }

        [ExcelImportIgnore]
        public int? LogoVisualId { get; set; }

        [ExcelImportIgnore]
        public int? BannerVisualId { get; set; }

        [ExcelImportIgnore]
        public DateTime? PassiveDate { get; set; }

        [ExcelImportIgnore]
        public string PassivedBy { get; set; }

        [ExcelImportIgnore]
        public string UpdatedBy { get; set; }

        [ExcelImportIgnore]
        public DateTime? UpdatedDateTime { get; set; }

        [ExcelImportIgnore]
        public int? FloorPlanVisualId { get; set; }

        [ExcelImportIgnore]
        public int? NeighborShopsVisualId { get; set; }

        [NotSqlColumn]
        [ExcelImportIgnore]
        public string DisplayName => BoardName?.Trim();

        [ExcelImportIgnore]
        [NotSqlColumn]
        public List<Tag> Tags { get; set; }

        [ExcelIgnore]
        [NotSqlColumn]
        public string ExcelSectors { get; set; }

        [NotSqlColumn]
        [ExcelImportIgnore]
        public List<Sector> Sectors { get; set; }

        [ExcelIgnore]
        [ReadOnly]
        public string[] SectorNames { get; set; }

        /// <summary>
        /// Returns "shop", the lowercased type name, following the same pattern as Sector and
        /// TroyTerminal.
        /// </summary>
        public string BulkInsertPath()
        {
            return "Shop".ToLower();
        }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public Guid? ImportId { get; set; }

        [ExcelIgnore]
        public int? MaximumNumberOfReceiptsInADay { get; set; }

        /// <summary>
        /// TransactionType is a plain int, unlike the nullable numbers around it, so it reads 0
        /// when never set.
        /// </summary>
        public int TransactionType { get; set; }

        public string Data { get; set; }

        public int? VisibilityOrder { get; set; }

        public int? DetailImageVisualId { get; set; }

        public string TaxpayerIdNumber { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public string CustomVariable { get; set; }


        /// <summary>
        /// שדה זה לא נשמר במסד נתונים
        /// הוא רק מאפשר הזרקה של תמונות עם גדלים שונים עבור אותה תמונה ועבור אובייקט זה בלבד
        /// </summary>
        [ReadOnly]
        [NotSqlColumn]
        public List<ObjectImageDto> Images { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public string TerminalNumbers { get; set; }
    }
}
