// Stand-in for DevExpress.XtraSpreadsheet.Model.Row (and its cell list), written from this program's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// One row of a sheet and its cells. A row handed out for an index that holds nothing is empty
    /// and is stored in the sheet when one of its cells is set.
    /// </summary>
    public class Row
    {
        internal Row(Worksheet sheet, int index)
        {
            Sheet = sheet;
            Index = index;
            Cells = new CellCollection(this);
        }

        internal Worksheet Sheet { get; }

        public int Index { get; }
        public CellCollection Cells { get; }

        /// <summary>
        /// The cell in the given column (an empty cell when none is stored).
        /// </summary>
        public Cell this[int columnIndex] => Cells.GetCell(columnIndex);
    }

    /// <summary>
    /// The cells of a row. Enumerating gives the stored cells only, in column order; the indexer and
    /// GetCell take a column index.
    /// </summary>
    public class CellCollection : IEnumerable<Cell>
    {
        private readonly Row _row;
        private readonly SortedList<int, Cell> _cells = new SortedList<int, Cell>();

        internal CellCollection(Row row)
        {
            _row = row;
        }

        public Cell this[int columnIndex] => GetCell(columnIndex);

        /// <summary>
        /// The cell in the given column; when none is stored an empty cell is returned (and stored
        /// only once it is set).
        /// </summary>
        public Cell GetCell(int columnIndex)
        {
            if (columnIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, "A column index cannot be negative.");
            return _cells.TryGetValue(columnIndex, out var cell) ? cell : new Cell(_row, columnIndex);
        }

        /// <summary>
        /// Stores the cell in the sheet's row of this index (this row, unless another handle for the
        /// same index was stored first).
        /// </summary>
        internal void Store(Cell cell)
        {
            _row.Sheet.Rows.Store(_row).Cells._cells[cell.ColumnIndex] = cell;
        }

        public IEnumerator<Cell> GetEnumerator() => _cells.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
