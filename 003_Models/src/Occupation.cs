/*
 * Importable occupation entry per mall. Name is the only field that takes part in Excel import; it
 * is marked not-null and is the DataAnnotations key. Audit fields, the mall code and ImportId are
 * excluded from import.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class Occupation : IExcelImportable
    {
        [ExcelImportIgnore]
        public string CreatedBy { get; set; }
        [ExcelImportIgnore]
        public DateTime CreatedDateTime { get; set; }
        [ExcelImportIgnore]
        public string MallCode { get; set; }
        [ExcelImportNotNull][System.ComponentModel.DataAnnotations.Key]
        public string Name { get; set; }
        [ExcelImportIgnore]
        public string UpdatedBy { get; set; }
        [ExcelImportIgnore]
        public DateTime? UpdatedDateTime { get; set; }
        [ExcelIgnore]
        [ExcelImportIgnore]
        [NotSqlColumn]
        public Guid? ImportId { get; set; }
        /// <summary>
        /// Returns the lowercased type name, "occupation", as the bulk insert path.
        /// </summary>
        public string BulkInsertPath()
        {
            return ("Occupation").ToLower();
        }
    }
}
