// Stand-in for DevExpress.Spreadsheet.IWorkbook and Workbook, written from this program's callers.
using System;
using System.IO;
using ClosedXML.Excel;

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// A spreadsheet document being built: its sheets and named styles, saved as .xlsx.
    /// </summary>
    public interface IWorkbook
    {
        WorksheetCollection Worksheets { get; }
        StyleCollection Styles { get; }

        /// <summary>
        /// Writes the document as .xlsx (Xlsx or OpenXml); other formats throw NotSupportedException.
        /// </summary>
        void SaveDocument(Stream stream, DocumentFormat format);
    }

    /// <summary>
    /// A new document with one empty sheet, "Sheet1", kept in memory as a ClosedXML workbook.
    /// </summary>
    public class Workbook : IWorkbook
    {
        public Workbook()
        {
            Book = new XLWorkbook();
            Worksheets = new WorksheetCollection(Book);
            Worksheets.Add();
        }

        /// <summary>
        /// The workbook of an .xlsx file, all its sheets; the first is active.
        /// </summary>
        public Workbook(string fileName)
        {
            // Read into memory, so that saving back to the same file does not read the file it overwrites.
            Book = new XLWorkbook(new MemoryStream(File.ReadAllBytes(fileName)));
            Worksheets = new WorksheetCollection(Book);
            foreach (var sheet in Book.Worksheets)
                Worksheets.Add(sheet);
        }

        internal XLWorkbook Book { get; }

        public WorksheetCollection Worksheets { get; }
        public StyleCollection Styles { get; } = new StyleCollection();

        /// <summary>
        /// Nothing to hold back: the document is not shown while it is built.
        /// </summary>
        public void BeginUpdate()
        {
        }

        /// <summary>
        /// Nothing to redraw (see BeginUpdate).
        /// </summary>
        public void EndUpdate()
        {
        }

        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            RequireXlsx(format);
            Worksheets.ActiveWorksheet?.Sheet.SetTabActive();
            Book.SaveAs(stream);
        }

        internal static void RequireXlsx(DocumentFormat format)
        {
            if (format != DocumentFormat.Xlsx && format != DocumentFormat.OpenXml)
                throw new NotSupportedException($"Workbooks can be saved as Xlsx only, not as {format}.");
        }
    }
}
