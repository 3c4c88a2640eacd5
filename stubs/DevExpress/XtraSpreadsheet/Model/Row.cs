// Stand-in for DevExpress.XtraSpreadsheet.Model.Row (and its cell list), written from this program's callers.
using System.Collections.Generic;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// One row of a sheet and its cells.
    /// </summary>
    public class Row
    {
        public Row(int index)
        {
            Cells = new CellCollection(index);
        }

        public CellCollection Cells { get; }
    }

    /// <summary>
    /// The stored cells of a row, by column index (the cell of column i at position i).
    /// </summary>
    public class CellCollection : List<ICell>
    {
        private readonly int _rowIndex;

        internal CellCollection(int rowIndex)
        {
            _rowIndex = rowIndex;
        }

        /// <summary>
        /// The cell in the given column; a cell that holds nothing is returned as an empty cell
        /// (it is not added).
        /// </summary>
        public ICell GetCell(int columnIndex)
        {
            foreach (ICell cell in this)
            {
                if (cell.ColumnIndex == columnIndex)
                    return cell;
            }
            return new Cell(_rowIndex, columnIndex, null);
        }
    }
}
