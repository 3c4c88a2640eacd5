// Stand-in for DevExpress.XtraSpreadsheet.Model.DocumentModel (and its sheet list), written from this program's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DevExpress.XtraSpreadsheet.Model
{
    // Inside the namespace, so that it is not taken for ClosedXML's DocumentFormat.OpenXml namespace.
    using DocumentFormat = DevExpress.Spreadsheet.DocumentFormat;

    /// <summary>
    /// A spreadsheet document held in memory as sheets, rows and cells. It is read from and written to
    /// .xlsx (ClosedXML), read from .xls (ExcelDataReader), and read from and written to .csv.
    /// </summary>
    public class DocumentModel
    {
        private Worksheet _activeSheet;

        public SheetCollection Sheets { get; } = new SheetCollection();

        /// <summary>
        /// The sheet a .csv save writes; the first sheet unless another was set.
        /// </summary>
        public Worksheet ActiveSheet
        {
            get { return _activeSheet != null && Sheets.Contains(_activeSheet) ? _activeSheet : Sheets.FirstOrDefault(); }
            set { _activeSheet = value; }
        }

        /// <summary>
        /// Adds an empty sheet at the end. Sheet names are unique, ignoring case.
        /// </summary>
        public Worksheet AddSheet(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A sheet needs a name.", nameof(name));
            if (GetSheetByName(name) != null)
                throw new ArgumentException($"The document already has a sheet named \"{name}\".", nameof(name));
            var sheet = new Worksheet(this, name);
            Sheets.Add(sheet);
            return sheet;
        }

        /// <summary>
        /// The sheet of that name, ignoring case, or null.
        /// </summary>
        public Worksheet GetSheetByName(string name)
        {
            return Sheets.FirstOrDefault(sheet => string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets a cell of the named sheet (see Worksheet.SetCellValue); the sheet must exist.
        /// </summary>
        public void SetCellValue(string sheetName, int rowIndex, int columnIndex, object value)
        {
            var sheet = GetSheetByName(sheetName) ?? throw new ArgumentException($"The document has no sheet named \"{sheetName}\".", nameof(sheetName));
            sheet.SetCellValue(rowIndex, columnIndex, value);
        }

        public List<string> GetVisibleSheetNames() => Sheets.Where(sheet => sheet.Visible).Select(sheet => sheet.Name).ToList();

        public List<string> GetHiddenSheetNames() => Sheets.Where(sheet => !sheet.Visible).Select(sheet => sheet.Name).ToList();

        /// <summary>
        /// Replaces the document's sheets with those read from the stream (a .csv gives one sheet,
        /// named after the file). Only .xls reading takes a password.
        /// </summary>
        public void LoadDocument(Stream stream, DocumentFormat documentFormat, string password)
        {
            if (!string.IsNullOrEmpty(password) && documentFormat != DocumentFormat.Xls)
                throw new NotSupportedException($"Password-protected {documentFormat} files cannot be read.");
            Sheets.Clear();
            _activeSheet = null;
            switch (documentFormat)
            {
                case DocumentFormat.Xlsx:
                case DocumentFormat.OpenXml:
                    XlsxFormat.Load(this, stream);
                    break;
                case DocumentFormat.Xls:
                    XlsFormat.Load(this, stream, password);
                    break;
                case DocumentFormat.Csv:
                    CsvFormat.Load(this, stream);
                    break;
                default:
                    throw new NotSupportedException($"Spreadsheet files of format {documentFormat} cannot be read.");
            }
        }

        /// <summary>
        /// Writes the document to the stream: every sheet for .xlsx, the active sheet only for .csv.
        /// Writing .xls and protecting with a password are not supported.
        /// </summary>
        public void SaveDocument(Stream stream, DocumentFormat documentFormat, string password)
        {
            if (!string.IsNullOrEmpty(password))
                throw new NotSupportedException("Spreadsheet files cannot be saved with a password.");
            switch (documentFormat)
            {
                case DocumentFormat.Xlsx:
                case DocumentFormat.OpenXml:
                    XlsxFormat.Save(this, stream);
                    break;
                case DocumentFormat.Csv:
                    CsvFormat.Save(ActiveSheet, stream);
                    break;
                default:
                    throw new NotSupportedException($"Spreadsheet files of format {documentFormat} cannot be written.");
            }
        }
    }

    /// <summary>
    /// The sheets of a document, in workbook order.
    /// </summary>
    public class SheetCollection : List<Worksheet>
    {
    }
}
