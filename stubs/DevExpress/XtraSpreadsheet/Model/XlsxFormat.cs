// Stand-in for the .xlsx import and export of DevExpress.XtraSpreadsheet.Model.DocumentModel, written from this program's callers.
using System;
using System.IO;
using ClosedXML.Excel;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// Reads and writes a document model as .xlsx through ClosedXML. Dates come in as numbers (OLE
    /// automation dates) with their date format, as Excel keeps them.
    /// </summary>
    internal static class XlsxFormat
    {
        public static void Load(DocumentModel document, Stream stream)
        {
            using (var book = new XLWorkbook(stream))
            {
                foreach (var xlSheet in book.Worksheets)
                {
                    var sheet = new Worksheet(document, xlSheet.Name) { Visible = xlSheet.Visibility == XLWorksheetVisibility.Visible };
                    foreach (var xlCell in xlSheet.CellsUsed())
                    {
                        var cell = sheet.Rows[xlCell.Address.RowNumber - 1].Cells.GetCell(xlCell.Address.ColumnNumber - 1);
                        var format = xlCell.Style.NumberFormat;
                        cell.FormatString = string.IsNullOrEmpty(format.Format) ? NumberFormats.BuiltInCode(format.NumberFormatId) : format.Format;
                        cell.Value = CellValue.FromObject(ReadValue(xlCell));
                    }
                    document.Sheets.Add(sheet);
                    if (xlSheet.TabActive)
                        document.ActiveSheet = sheet;
                }
            }
        }

        /// <summary>
        /// The content as a string, double or bool (null when blank); an error shows as its text
        /// (e.g. "#DIV/0!"). A formula gives its result, or its cached result when it cannot be computed.
        /// </summary>
        private static object ReadValue(IXLCell xlCell)
        {
            XLCellValue value;
            try
            {
                value = xlCell.Value;
            }
            catch (Exception)
            {
                value = xlCell.CachedValue;
            }
            switch (value.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return value.GetBoolean();
                case XLDataType.Text: return value.GetText();
                case XLDataType.Error: return value.ToString();
                default: return value.GetUnifiedNumber();
            }
        }

        public static void Save(DocumentModel document, Stream stream)
        {
            using (var book = new XLWorkbook())
            {
                foreach (var sheet in document.Sheets)
                {
                    var xlSheet = book.Worksheets.Add(sheet.Name);
                    if (!sheet.Visible)
                        xlSheet.Visibility = XLWorksheetVisibility.Hidden;
                    foreach (var row in sheet.Rows)
                    {
                        foreach (var cell in row.Cells)
                        {
                            var xlCell = xlSheet.Cell(row.Index + 1, cell.ColumnIndex + 1);
                            switch (cell.Value.Raw)
                            {
                                case string text: xlCell.Value = text; break;
                                case double number: xlCell.Value = number; break;
                                case bool flag: xlCell.Value = flag; break;
                            }
                            if (cell.FormatString.Length > 0)
                                xlCell.Style.NumberFormat.Format = cell.FormatString;
                        }
                    }
                    if (sheet == document.ActiveSheet)
                        xlSheet.SetTabActive();
                }
                book.SaveAs(stream);
            }
        }
    }
}
