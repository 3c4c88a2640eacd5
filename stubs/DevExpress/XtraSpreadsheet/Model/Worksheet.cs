// Stand-in for DevExpress.XtraSpreadsheet.Model.Worksheet (and its row and column lists), written from this program's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// One sheet of a document: a name, a visibility and its rows.
    /// </summary>
    public class Worksheet
    {
        /// <summary>
        /// An empty sheet for the document; it becomes part of it through document.Sheets.Add.
        /// </summary>
        public Worksheet(DocumentModel document, string name)
        {
            Name = name;
            Rows = new RowCollection(this);
            Columns = new ColumnCollection(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// False for a sheet that the loaded file marks hidden.
        /// </summary>
        public bool Visible { get; internal set; } = true;

        public RowCollection Rows { get; }
        public ColumnCollection Columns { get; }

        /// <summary>
        /// Sets the cell at (rowIndex, columnIndex) to value: a string, a number, a bool, a DateTime
        /// (kept as a number, shown through a date format unless the cell has a format) or null (empty).
        /// </summary>
        public void SetCellValue(int rowIndex, int columnIndex, object value)
        {
            var cell = Rows[rowIndex].Cells.GetCell(columnIndex);
            if (value is DateTime date && cell.FormatString.Length == 0)
                cell.FormatString = date.TimeOfDay == TimeSpan.Zero ? "m/d/yyyy" : "m/d/yyyy h:mm";
            cell.Value = CellValue.FromObject(value);
        }
    }

    /// <summary>
    /// The rows of a sheet. Enumerating gives the stored rows only, in row order; the indexer takes
    /// a row index and gives an empty row when none is stored.
    /// </summary>
    public class RowCollection : IEnumerable<Row>
    {
        private readonly Worksheet _sheet;
        private readonly SortedList<int, Row> _rows = new SortedList<int, Row>();

        internal RowCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Row this[int index]
        {
            get
            {
                if (index < 0)
                    throw new ArgumentOutOfRangeException(nameof(index), index, "A row index cannot be negative.");
                return _rows.TryGetValue(index, out var row) ? row : new Row(_sheet, index);
            }
        }

        /// <summary>
        /// Stores the row unless a row of its index is stored already; returns the stored one.
        /// </summary>
        internal Row Store(Row row)
        {
            if (_rows.TryGetValue(row.Index, out var stored))
                return stored;
            _rows.Add(row.Index, row);
            return row;
        }

        public IEnumerator<Row> GetEnumerator() => _rows.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The columns of a sheet, by column index.
    /// </summary>
    public class ColumnCollection
    {
        private readonly Worksheet _sheet;

        internal ColumnCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Column this[int index] => new Column(_sheet, index);
    }

    /// <summary>
    /// A column of a sheet: its index; the cells are read through Sheet.Rows[i].Cells[Index].
    /// </summary>
    public class Column
    {
        internal Column(Worksheet sheet, int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), index, "A column index cannot be negative.");
            Sheet = sheet;
            Index = index;
        }

        public Worksheet Sheet { get; }
        public int Index { get; }
    }
}
