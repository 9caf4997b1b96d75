// Stand-in for LinqToExcel's ExcelQueryFactory, Row and Cell, which NuGet does not serve here.
// Only what Helpers/ExcelImporterHelper.cs calls: sheet and column names, rows by column name,
// and rows read into objects through property-to-column mappings. The reading is handed to
// ExcelDataReader (.xlsx and .xls); the first row of a sheet holds the column names, and rows
// with no value at all are left out. Each call reads the file again.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;
using LinqToExcel.Query;

namespace LinqToExcel
{
    public class ExcelQueryFactory
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _mappings = new Dictionary<string, string>();

        static ExcelQueryFactory()
        {
            // .xls files keep their text in legacy code pages.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public ExcelQueryFactory(string path)
        {
            _path = path;
        }

        public TrimSpacesType TrimSpaces { get; set; }

        public IEnumerable<string> GetWorksheetNames() => ReadSheets().Select(sheet => sheet.Name).ToList();

        public IEnumerable<string> GetColumnNames(string worksheetName) => ReadSheet(worksheetName).Columns;

        /// <summary>
        /// Reads the property into the column; a null column, or one the sheet lacks, leaves the
        /// property at its default. Unmapped properties read the column of their own name.
        /// </summary>
        public void AddMapping(string propertyName, string column) => _mappings[propertyName] = column;

        public IEnumerable<Row> Worksheet(string worksheetName)
        {
            var sheet = ReadSheet(worksheetName);
            return sheet.Rows.Select(values => new Row(sheet.Columns, values.Select(value => new Cell(value)).ToList())).ToList();
        }

        /// <summary>Empty cells leave their property at its default.</summary>
        public IEnumerable<T> Worksheet<T>(string worksheetName)
        {
            var sheet = ReadSheet(worksheetName);
            var properties = typeof(T).GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0)
                .Select(p => (Property: p, Index: sheet.Columns.IndexOf(_mappings.TryGetValue(p.Name, out var column) ? column : p.Name)))
                .Where(x => x.Index >= 0)
                .ToList();

            var items = new List<T>();
            foreach (var values in sheet.Rows)
            {
                var item = Activator.CreateInstance<T>();
                foreach (var (property, index) in properties)
                {
                    if (values[index] is string text && text.Length == 0) continue;

                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(item, Convert(values[index], type));
                }

                items.Add(item);
            }

            return items;
        }

        private static object Convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            if (value is string text) return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, text);
            if (type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.CurrentCulture));
            return System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }

        private Sheet ReadSheet(string name)
        {
            var sheet = ReadSheets().FirstOrDefault(s => s.Name == name);
            if (sheet == null) throw new ArgumentException("The workbook has no worksheet named '" + name + "'.", nameof(name));
            return sheet;
        }

        private List<Sheet> ReadSheets()
        {
            var sheets = new List<Sheet>();
            using (var stream = File.Open(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var sheet = new Sheet { Name = reader.Name };
                    while (reader.Read())
                    {
                        // A blank cell reads as an empty text, so that its Value is never null.
                        var values = Enumerable.Range(0, reader.FieldCount).Select(i => Clean(reader.GetValue(i))).ToArray();
                        if (sheet.Columns == null)
                            sheet.Columns = values.Select(v => v.ToString()).ToList();
                        else if (values.Any(v => !(v is string s) || s.Length > 0))
                            sheet.Rows.Add(values);
                    }

                    sheet.Columns = sheet.Columns ?? new List<string>();
                    sheets.Add(sheet);
                } while (reader.NextResult());
            }

            return sheets;
        }

        private object Clean(object value)
        {
            if (value == null || value is DBNull) return string.Empty;
            if (!(value is string text)) return value;
            return TrimSpaces == TrimSpacesType.Both ? text.Trim() : text;
        }

        private sealed class Sheet
        {
            public string Name;
            public List<string> Columns;
            public readonly List<object[]> Rows = new List<object[]>();
        }
    }

    public class Row
    {
        private readonly IList<string> _columns;
        private readonly IList<Cell> _cells;

        internal Row(IList<string> columns, IList<Cell> cells)
        {
            _columns = columns;
            _cells = cells;
        }

        public Cell this[string columnName]
        {
            get
            {
                var index = _columns.IndexOf(columnName);
                if (index < 0) throw new ArgumentException("No column named '" + columnName + "'.", nameof(columnName));
                return _cells[index];
            }
        }
    }

    public class Cell
    {
        internal Cell(object value)
        {
            Value = value;
        }

        /// <summary>The cell's value as the file holds it (text, number, date or bool); empty text when blank.</summary>
        public object Value { get; }
    }
}

namespace LinqToExcel.Query
{
    public enum TrimSpacesType
    {
        None,
        Both
    }
}
