// Stand-in for DevExpress.XtraSpreadsheet.SpreadsheetControl, written from this program's callers.
using System.ComponentModel;
using System.IO;
using DevExpress.Spreadsheet;

namespace DevExpress.XtraSpreadsheet
{
    // Inside the namespace, so that it is not taken for ClosedXML's DocumentFormat.OpenXml namespace.
    using DocumentFormat = DevExpress.Spreadsheet.DocumentFormat;

    /// <summary>
    /// The spreadsheet control as this program uses it: off-screen, as the holder of a document that is
    /// built and saved. No caller puts it on a form, so it is a component and not a Control (under Mono a
    /// Control cannot even be created without an X display).
    /// </summary>
    public class SpreadsheetControl : Component
    {
        public SpreadsheetControl()
        {
            Document = new Workbook();
        }

        /// <summary>
        /// Whether the control would take dropped files; it is never shown, so it takes none either way.
        /// </summary>
        public bool AllowDrop { get; set; }

        public IWorkbook Document { get; private set; }

        /// <summary>
        /// Replaces the document with a new one holding one empty sheet.
        /// </summary>
        public void CreateNewDocument()
        {
            Document = new Workbook();
        }

        /// <summary>
        /// Nothing to hold back: the control does not draw its document.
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

        /// <summary>
        /// Writes the document to the file (created or overwritten) as .xlsx; other formats throw
        /// NotSupportedException before the file is touched.
        /// </summary>
        public void SaveDocument(string fileName, DocumentFormat format)
        {
            Workbook.RequireXlsx(format);
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                Document.SaveDocument(stream, format);
        }
    }
}
