// Stand-in for DevExpress.Spreadsheet.Cell (with its value and borders), written from this program's callers.
using System.Drawing;
using ClosedXML.Excel;

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// A cell of a sheet being built: its value, style and borders.
    /// </summary>
    public class Cell
    {
        internal Cell(IXLCell cell)
        {
            XlCell = cell;
        }

        internal IXLCell XlCell { get; }

        public CellValue Value
        {
            get { return new CellValue(XlCell.Value); }
            set { XlCell.Value = value?.XlValue ?? Blank.Value; }
        }

        /// <summary>
        /// Gives the cell the style's font weight and fill (a copy: later changes to the style do not
        /// reach the cell).
        /// </summary>
        public Style Style
        {
            set
            {
                XlCell.Style.Font.Bold = value.Font.Bold;
                if (value.Fill.PatternType == PatternType.Solid)
                    XlCell.Style.Fill.SetPatternType(XLFillPatternValues.Solid).Fill.SetBackgroundColor(XLColor.FromColor(value.Fill.BackgroundColor));
                else
                    XlCell.Style.Fill.PatternType = XLFillPatternValues.None;
            }
        }

        public Borders Borders => new Borders(XlCell);
    }

    /// <summary>
    /// A value for a cell: a text, a number or a boolean.
    /// </summary>
    public class CellValue
    {
        internal CellValue(XLCellValue value)
        {
            XlValue = value;
        }

        internal XLCellValue XlValue { get; }

        public static implicit operator CellValue(string text) => new CellValue(text == null ? Blank.Value : (XLCellValue)text);
        public static implicit operator CellValue(double number) => new CellValue(number);
        public static implicit operator CellValue(bool flag) => new CellValue(flag);
    }

    /// <summary>
    /// Border line styles.
    /// </summary>
    public enum BorderLineStyle
    {
        None,
        Thin,
    }

    /// <summary>
    /// The borders of a cell.
    /// </summary>
    public class Borders
    {
        private readonly IXLCell _cell;

        internal Borders(IXLCell cell)
        {
            _cell = cell;
        }

        /// <summary>
        /// Draws all four edges of the cell in the colour and line style.
        /// </summary>
        public void SetAllBorders(Color color, BorderLineStyle style)
        {
            _cell.Style.Border.OutsideBorder = style == BorderLineStyle.Thin ? XLBorderStyleValues.Thin : XLBorderStyleValues.None;
            _cell.Style.Border.OutsideBorderColor = XLColor.FromColor(color);
        }
    }
}
