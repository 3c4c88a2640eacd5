// Stand-in for DevExpress.Spreadsheet.Worksheet (and the workbook's sheet list, rows, columns and comments; a table import), written from this program's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// The sheets of a workbook, in order, and which of them is active.
    /// </summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly XLWorkbook _book;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();
        private Worksheet _active;

        internal WorksheetCollection(XLWorkbook book)
        {
            _book = book;
        }

        public Worksheet this[int index] => _sheets[index];

        /// <summary>
        /// The sheet of that name, ignoring case.
        /// </summary>
        public Worksheet this[string name] =>
            _sheets.FirstOrDefault(sheet => string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"The workbook has no sheet named \"{name}\".", nameof(name));

        /// <summary>
        /// The active sheet: the first one unless another was set.
        /// </summary>
        public Worksheet ActiveWorksheet
        {
            get { return _active != null && _sheets.Contains(_active) ? _active : _sheets.FirstOrDefault(); }
            set { _active = value; }
        }

        /// <summary>
        /// Adds an empty sheet named "SheetN", N being the first number from the sheet count + 1 not in use.
        /// </summary>
        public Worksheet Add()
        {
            int number = _sheets.Count + 1;
            while (_book.Worksheets.Contains("Sheet" + number))
                number++;
            return Add("Sheet" + number);
        }

        /// <summary>
        /// Adds an empty sheet at the end; the name must be a valid sheet name not in use.
        /// </summary>
        public Worksheet Add(string name)
        {
            var sheet = new Worksheet(_book.Worksheets.Add(name));
            _sheets.Add(sheet);
            return sheet;
        }

        internal void Add(IXLWorksheet sheet)
        {
            _sheets.Add(new Worksheet(sheet));
        }

        public void Remove(Worksheet sheet)
        {
            if (_sheets.Remove(sheet))
                sheet.Sheet.Delete();
        }

        public void RemoveAt(int index)
        {
            Remove(_sheets[index]);
        }

        public IEnumerator<Worksheet> GetEnumerator() => _sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// One sheet of a workbook; cells are addressed by zero-based (row, column).
    /// </summary>
    public class Worksheet
    {
        internal Worksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
            Cells = new CellCollection(this);
            Rows = new RowCollection();
            Columns = new ColumnCollection(this);
            Comments = new CommentCollection();
        }

        internal IXLWorksheet Sheet { get; }

        public string Name
        {
            get { return Sheet.Name; }
            set { Sheet.Name = value; }
        }

        /// <summary>
        /// The width of columns not otherwise sized, in characters.
        /// </summary>
        public double DefaultColumnWidthInCharacters
        {
            get { return Sheet.ColumnWidth; }
            set { Sheet.ColumnWidth = value; }
        }

        public Cell this[int rowIndex, int columnIndex] => new Cell(Sheet.Cell(rowIndex + 1, columnIndex + 1));

        /// <summary>
        /// Writes the table from the zero-based (row, column) on: the column names first when addHeader,
        /// then a row for each data row; numbers, dates and booleans keep their type (dates before 1900,
        /// which a sheet cannot hold, are written as text), nulls stay blank.
        /// </summary>
        public void Import(System.Data.DataTable table, bool addHeader, int firstRowIndex, int firstColumnIndex)
        {
            int row = firstRowIndex + 1;
            if (addHeader)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                    Sheet.Cell(row, firstColumnIndex + c + 1).Value = table.Columns[c].ColumnName;
                row++;
            }
            foreach (System.Data.DataRow dataRow in table.Rows)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    var value = dataRow[c];
                    var cell = Sheet.Cell(row, firstColumnIndex + c + 1);
                    if (value is DateTime date) cell.Value = date.Year >= 1900 ? date : (XLCellValue)date.ToString();
                    else if (value is bool flag) cell.Value = flag;
                    else if (value is IConvertible && !(value is string) && !(value is DBNull)) cell.Value = Convert.ToDouble(value);
                    else cell.Value = value is DBNull ? Blank.Value : (XLCellValue)value.ToString();
                }
                row++;
            }
        }

        public CellCollection Cells { get; }
        public RowCollection Rows { get; }
        public ColumnCollection Columns { get; }
        public CommentCollection Comments { get; }
    }

    /// <summary>
    /// The cells of a sheet by zero-based (row, column).
    /// </summary>
    public class CellCollection
    {
        private readonly Worksheet _sheet;

        internal CellCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Cell this[int rowIndex, int columnIndex] => _sheet[rowIndex, columnIndex];
    }

    /// <summary>
    /// The rows of a sheet by zero-based index.
    /// </summary>
    public class RowCollection
    {
        internal RowCollection()
        {
        }

        public Row this[int index] => new Row(index);
    }

    /// <summary>
    /// A row of a sheet.
    /// </summary>
    public class Row
    {
        internal Row(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), index, "A row index cannot be negative.");
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>
    /// The columns of a sheet by zero-based index.
    /// </summary>
    public class ColumnCollection
    {
        private readonly Worksheet _sheet;

        internal ColumnCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Column this[int index] => new Column(_sheet.Sheet.Column(index + 1));

        /// <summary>
        /// The zero-based index of the last column holding a value; -1 for an empty sheet.
        /// </summary>
        public int LastUsedIndex => (_sheet.Sheet.LastColumnUsed()?.ColumnNumber() ?? 0) - 1;
    }

    /// <summary>
    /// A column of a sheet.
    /// </summary>
    public class Column
    {
        private readonly IXLColumn _column;

        internal Column(IXLColumn column)
        {
            _column = column;
        }

        /// <summary>
        /// The number format of the column's cells.
        /// </summary>
        public string NumberFormat
        {
            get { return _column.Style.NumberFormat.Format; }
            set { _column.Style.NumberFormat.Format = value; }
        }

        /// <summary>
        /// Sets the width to fit the widest cell text, measured with ClosedXML's fonts; when the fonts
        /// cannot be measured, to the longest text in characters plus two.
        /// </summary>
        public void AutoFitColumns()
        {
            try
            {
                _column.AdjustToContents();
            }
            catch (Exception)
            {
                var longest = _column.CellsUsed().Select(cell => cell.GetFormattedString().Length).DefaultIfEmpty(0).Max();
                if (longest > 0)
                    _column.Width = longest + 2;
            }
        }
    }

    /// <summary>
    /// The cell comments of a sheet.
    /// </summary>
    public class CommentCollection
    {
        internal CommentCollection()
        {
        }

        /// <summary>
        /// Gives the cell a comment by author holding text (replacing any comment it had).
        /// </summary>
        public void Add(Cell cell, string author, string text)
        {
            var comment = cell.XlCell.CreateComment();
            comment.Author = author;
            comment.AddText(text);
        }
    }
}
