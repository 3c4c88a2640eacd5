// Stand-in for the .xls import of DevExpress.XtraSpreadsheet.Model.DocumentModel, written from this program's callers.
using System;
using System.IO;
using ExcelDataReader;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// Reads a legacy .xls (BIFF) workbook into a document model through ExcelDataReader. Dates come in
    /// as numbers (OLE automation dates) with their date format, as Excel keeps them.
    /// </summary>
    internal static class XlsFormat
    {
        public static void Load(DocumentModel document, Stream stream, string password)
        {
            var configuration = new ExcelReaderConfiguration
            {
                LeaveOpen = true,
                Password = string.IsNullOrEmpty(password) ? null : password,
            };
            using (var reader = ExcelReaderFactory.CreateBinaryReader(stream, configuration))
            {
                do
                {
                    var sheet = new Worksheet(document, reader.Name) { Visible = reader.VisibleState == "visible" };
                    while (reader.Read())
                    {
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            var value = reader.GetValue(column);
                            if (value == null)
                                continue;
                            var cell = sheet.Rows[reader.Depth].Cells.GetCell(column);
                            // Built-in ids by the same table as .xlsx (ExcelDataReader gives "d/m/yyyy" for 14).
                            var formatId = reader.GetNumberFormatIndex(column);
                            var format = formatId == 0 ? string.Empty : NumberFormats.BuiltInCode(formatId);
                            if (format.Length == 0 && formatId > 0)
                                format = reader.GetNumberFormatString(column) ?? string.Empty;
                            if (!format.Equals("General", StringComparison.OrdinalIgnoreCase))
                                cell.FormatString = format;
                            cell.Value = CellValue.FromObject(value is TimeSpan span ? span.TotalDays : value);
                        }
                    }
                    document.Sheets.Add(sheet);
                } while (reader.NextResult());
            }
        }
    }
}
