// Stand-in for the .csv import and export of DevExpress.XtraSpreadsheet.Model.DocumentModel, written from this program's callers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// Comma-separated text: fields in double quotes may hold commas, line breaks and "" for a quote.
    /// Read: a field that parses as a finite number (invariant culture) is a number, any other non-empty
    /// field a text. Written: one sheet, numbers in the invariant culture (formatted cells as their
    /// Text), UTF-8 without a byte order mark, so several sheets can follow each other in one stream.
    /// </summary>
    internal static class CsvFormat
    {
        public static void Load(DocumentModel document, Stream stream)
        {
            // The one sheet is named after the file, as the loaders take the sheet name for the
            // entity type; a stream that is not a file gives "Sheet1".
            var sheet = new Worksheet(document, stream is FileStream file ? Path.GetFileNameWithoutExtension(file.Name.Replace('\\', Path.DirectorySeparatorChar)) : "Sheet1");
            var reader = new StreamReader(stream, Encoding.UTF8, true);
            var field = new StringBuilder();
            int row = 0, column = 0, c;
            bool quoted = false;
            while ((c = reader.Read()) != -1)
            {
                if (quoted)
                {
                    if (c != '"')
                        field.Append((char)c);
                    else if (reader.Peek() == '"')
                        field.Append((char)reader.Read());
                    else
                        quoted = false;
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',' || c == '\r' || c == '\n')
                {
                    SetField(sheet, row, column, field);
                    column++;
                    if (c == '\r' && reader.Peek() == '\n')
                        reader.Read();
                    if (c != ',')
                    {
                        row++;
                        column = 0;
                    }
                }
                else
                {
                    field.Append((char)c);
                }
            }
            SetField(sheet, row, column, field);
            document.Sheets.Add(sheet);
        }

        private static void SetField(Worksheet sheet, int row, int column, StringBuilder field)
        {
            var text = field.ToString();
            field.Clear();
            if (text.Length == 0)
                return;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                && !double.IsNaN(number) && !double.IsInfinity(number))
                sheet.SetCellValue(row, column, number);
            else
                sheet.SetCellValue(row, column, text);
        }

        public static void Save(Worksheet sheet, Stream stream)
        {
            if (sheet == null)
                return;
            int lastColumn = sheet.Rows.SelectMany(r => r.Cells).Select(cell => cell.ColumnIndex).DefaultIfEmpty(-1).Max();
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                int nextRow = 0;
                foreach (var row in sheet.Rows)
                {
                    for (; nextRow < row.Index; nextRow++)
                        writer.Write(new string(',', Math.Max(lastColumn, 0)) + "\r\n");
                    for (int column = 0; column <= lastColumn; column++)
                    {
                        if (column > 0)
                            writer.Write(',');
                        writer.Write(Quote(FieldText(row.Cells.GetCell(column))));
                    }
                    writer.Write("\r\n");
                    nextRow = row.Index + 1;
                }
            }
        }

        private static string FieldText(Cell cell)
        {
            if (cell.Value.Raw is double number && cell.FormatString.Length == 0)
                return number.ToString("R", CultureInfo.InvariantCulture);
            return cell.Text;
        }

        private static string Quote(string text)
        {
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
