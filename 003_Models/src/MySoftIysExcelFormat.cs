/*
 * Mirrors one row of an Excel permission sheet, with every column, date and time included, kept as
 * a string.
 */
namespace Models
{
    public sealed class MySoftIysExcelFormat
    {
        public string PermissionType { get; set; }
        public string Receipient { get; set; }
        public string PermissionState { get; set; }
        public string PermissionSource { get; set; }
        public string PermissionDate { get; set; }
        public string PermissionTime { get; set; }
        public string ReceipientType { get; set; }
        public string Explanation { get; set; }
    }
}
