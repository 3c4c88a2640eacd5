// Stand-in for DevExpress.XtraSpreadsheet.SpreadsheetControl, written from this program's callers.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Spreadsheet;

namespace DevExpress.XtraSpreadsheet
{
    // Inside the namespace, so that it is not taken for ClosedXML's DocumentFormat.OpenXml namespace.
    using DocumentFormat = DevExpress.Spreadsheet.DocumentFormat;

    /// <summary>
    /// Holds a workbook that is built, loaded and saved. Once shown, each sheet is a tab with a grid
    /// of its cells (a few empty rows and columns past the used ones); an edited cell takes a number
    /// when the text reads as one in the current culture, else the text. Off-screen the sheets are not
    /// drawn.
    /// </summary>
    public class SpreadsheetControl : UserControl
    {
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private int _updates;

        public SpreadsheetControl()
        {
            Document = new Workbook();
            Controls.Add(_tabs);
        }

        public IWorkbook Document { get; private set; }

        /// <summary>
        /// Replaces the document with a new one holding one empty sheet.
        /// </summary>
        public void CreateNewDocument()
        {
            Document = new Workbook();
            ShowDocument();
        }

        /// <summary>
        /// Replaces the document with the .xlsx file's workbook.
        /// </summary>
        public void LoadDocument(string fileName)
        {
            Document = new Workbook(fileName);
            ShowDocument();
        }

        public void BeginUpdate()
        {
            _updates++;
        }

        public void EndUpdate()
        {
            if (_updates > 0)
                _updates--;
            ShowDocument();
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

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ShowDocument();
        }

        private void ShowDocument()
        {
            if (_updates > 0 || !IsHandleCreated)
                return;
            _tabs.TabPages.Clear();
            foreach (var sheet in Document.Worksheets)
            {
                var page = new TabPage(sheet.Name);
                page.Controls.Add(SheetGrid(sheet));
                _tabs.TabPages.Add(page);
            }
        }

        private static DataGridView SheetGrid(Worksheet sheet)
        {
            var last = sheet.Sheet.LastCellUsed()?.Address;
            int rows = (last?.RowNumber ?? 0) + 10, columns = (last?.ColumnNumber ?? 0) + 5;
            var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersWidth = 60 };
            for (int c = 0; c < columns; c++)
                grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = ClosedXML.Excel.XLHelper.GetColumnLetterFromNumber(c + 1), SortMode = DataGridViewColumnSortMode.NotSortable, FillWeight = 1 });
            for (int r = 0; r < rows; r++)
            {
                grid.Rows.Add(Enumerable.Range(0, columns).Select(c => (object)sheet[r, c].XlCell.GetFormattedString()).ToArray());
                grid.Rows[r].HeaderCell.Value = (r + 1).ToString();
            }
            grid.CellEndEdit += (s, e) =>
            {
                var cell = sheet[e.RowIndex, e.ColumnIndex];
                var text = Convert.ToString(grid[e.ColumnIndex, e.RowIndex].Value);
                cell.Value = string.IsNullOrEmpty(text) ? null : double.TryParse(text, out var number) ? number : (CellValue)text;
                grid[e.ColumnIndex, e.RowIndex].Value = cell.XlCell.GetFormattedString();
            };
            return grid;
        }
    }
}
