/*
 * Contract for Excel-importable rows: a nullable import id and a method returning the bulk insert
 * path.
 */
using System;

namespace Models
{
    public interface IExcelImportable
    {
        Guid? ImportId { get; set; }
        string BulkInsertPath();
    }
}
