// Stand-in for DevExpress.XtraSpreadsheet.Model.Cell and ICell (and the cell's value), written from this program's callers.
using System;
using System.Globalization;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// Position of a cell in its sheet.
    /// </summary>
    public interface ICell
    {
        int ColumnIndex { get; }
        int RowIndex { get; }
    }

    /// <summary>
    /// One cell: where it is and what it holds.
    /// </summary>
    public class Cell : ICell
    {
        public Cell(int rowIndex, int columnIndex, object value)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Value = new CellValue(value);
        }

        public int ColumnIndex { get; }
        public int RowIndex { get; }
        public CellValue Value { get; }
    }

    /// <summary>
    /// The content of a cell: a number, a boolean, a text, or nothing.
    /// ToString gives the content as text (numbers in the invariant culture; "" when empty).
    /// </summary>
    public class CellValue
    {
        private readonly object _value;

        internal CellValue(object value)
        {
            _value = value;
        }

        public bool IsNumeric => _value is double || _value is float || _value is decimal
                                 || _value is int || _value is long || _value is short || _value is byte;
        public bool IsBoolean => _value is bool;
        public bool IsText => _value is string;

        public override string ToString()
        {
            if (_value == null)
                return string.Empty;
            if (_value is bool b)
                return b ? "TRUE" : "FALSE";
            return Convert.ToString(_value, CultureInfo.InvariantCulture);
        }
    }
}
