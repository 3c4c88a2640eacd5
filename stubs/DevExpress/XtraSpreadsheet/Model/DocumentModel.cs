// Stand-in for DevExpress.XtraSpreadsheet.Model.DocumentModel (and its sheet list), written from this program's callers.
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.Spreadsheet;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// A spreadsheet document held in memory as sheets, rows and cells.
    /// </summary>
    public class DocumentModel
    {
        public SheetCollection Sheets { get; } = new SheetCollection();

        /// <summary>
        /// Reads a workbook from the stream. Reading Xls/Xlsx comes with the data loaders (ClosedXML /
        /// ExcelDataReader); until then this throws, and the caller (ModelDataFileEntityTypes.LoadFile)
        /// reports the file as not loaded.
        /// </summary>
        public void LoadDocument(Stream stream, DocumentFormat documentFormat, string sourceUri)
        {
            throw new NotSupportedException("spreadsheet loading comes with the data loaders");
        }
    }

    /// <summary>
    /// The sheets of a document, in workbook order.
    /// </summary>
    public class SheetCollection : List<Worksheet>
    {
    }
}
