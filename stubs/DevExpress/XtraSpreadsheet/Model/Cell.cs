// Stand-in for DevExpress.XtraSpreadsheet.Model.Cell and ICell (and the cell's value), written from this program's callers.
using System;
using System.Globalization;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// Position and display text of a cell in its sheet.
    /// </summary>
    public interface ICell
    {
        string Text { get; }
        int ColumnIndex { get; }
        int RowIndex { get; }
    }

    /// <summary>
    /// One cell: where it is, what it holds and how it shows it. A cell handed out for a position
    /// that holds nothing is empty and belongs to no row until its Value or FormatString is set.
    /// </summary>
    public class Cell : ICell
    {
        private readonly Row _row;
        private CellValue _value = CellValue.Empty;
        private string _formatString = string.Empty;

        internal Cell(Row row, int columnIndex)
        {
            _row = row;
            ColumnIndex = columnIndex;
        }

        public int ColumnIndex { get; }
        public int RowIndex => _row.Index;

        /// <summary>
        /// The content. Setting it stores the cell (and its row) in the sheet.
        /// </summary>
        public CellValue Value
        {
            get { return _value; }
            set
            {
                _value = value ?? CellValue.Empty;
                _row.Cells.Store(this);
            }
        }

        /// <summary>
        /// The Excel number format code ("" for General). Setting it changes what Text gives.
        /// </summary>
        public string FormatString
        {
            get { return _formatString; }
            set
            {
                _formatString = value ?? string.Empty;
                _row.Cells.Store(this);
            }
        }

        /// <summary>
        /// The content as displayed: numbers (and dates, which are numbers) through the number format.
        /// </summary>
        public string Text => NumberFormats.Format(_value, _formatString);
    }

    /// <summary>
    /// The content of a cell: a number (dates as OLE automation dates), a boolean, a text, or nothing.
    /// ToString gives the content as text (numbers in the invariant culture; "" when empty).
    /// </summary>
    public class CellValue
    {
        internal static readonly CellValue Empty = new CellValue(null);

        private readonly object _value;

        private CellValue(object value)
        {
            _value = value;
        }

        /// <summary>
        /// The value for a .NET object: null, a string, a bool, a number, or a DateTime (kept as an OLE
        /// automation date).
        /// </summary>
        internal static CellValue FromObject(object value)
        {
            switch (value)
            {
                case null:
                    return Empty;
                case CellValue cellValue:
                    return cellValue;
                case string _:
                case bool _:
                    return new CellValue(value);
                case DateTime dateTime:
                    return new CellValue(dateTime.ToOADate());
                case double _: case float _: case decimal _: case int _: case long _: case short _: case byte _:
                case uint _: case ulong _: case ushort _: case sbyte _:
                    return new CellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                default:
                    throw new ArgumentException($"A cell cannot hold a value of type {value.GetType()}.", nameof(value));
            }
        }

        public static implicit operator CellValue(string text) => FromObject(text);

        public bool IsEmpty => _value == null;
        public bool IsNumeric => _value is double;
        public bool IsBoolean => _value is bool;
        public bool IsText => _value is string;

        /// <summary>
        /// The number; a boolean gives 1 or 0, and a text or nothing gives 0.
        /// </summary>
        public double NumericValue => _value is double d ? d : _value is bool b && b ? 1 : 0;

        internal object Raw => _value;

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
