/*
 * Describes a named sector of a mall, keyed by Name, and supports Excel import through
 * IExcelImportable. Name and Description are the only properties without the ExcelImportIgnore
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class Sector : IExcelImportable
    {
        [ExcelImportIgnore]
        public string MallCode { get; set; }

        [Key]
        public string Name { get; set; }

        public string Description { get; set; }

        [ExcelImportIgnore]
        public int? VisualId { get; set; }

        [ExcelImportIgnore]
        public String CreatedBy { get; set; }

        [ExcelImportIgnore]
        public DateTime CreatedDateTime { get; set; }

        [ExcelImportIgnore]
        public string UpdatedBy { get; set; }

        [ExcelImportIgnore]
        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        /// Returns "sector", the lowercased type name; the literal has no capital I, so
        /// culture-specific lowering cannot change it.
        /// </summary>
        public string BulkInsertPath()
        {
            return "Sector".ToLower();
        }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public Guid? ImportId { get; set; }

        [ExcelImportIgnore]
        [NotSqlColumn]
        public List<Tag> Tags { get; set; }
    }
}
