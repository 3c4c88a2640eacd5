// Stand-in for the number formatting behind DevExpress.XtraSpreadsheet.Model.Cell.Text, written from this program's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using ExcelNumberFormat;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// Turns a cell's content into its display text through an Excel number format code (with the
    /// invariant culture), and names the codes of Excel's built-in format ids.
    /// </summary>
    internal static class NumberFormats
    {
        /// <summary>
        /// Built-in number formats (ECMA-376 part 1, 18.8.30) by id; files refer to these by id only.
        /// </summary>
        private static readonly Dictionary<int, string> BuiltIn = new Dictionary<int, string>
        {
            [0] = "General", [1] = "0", [2] = "0.00", [3] = "#,##0", [4] = "#,##0.00",
            [9] = "0%", [10] = "0.00%", [11] = "0.00E+00", [12] = "# ?/?", [13] = "# ??/??",
            [14] = "mm-dd-yy", [15] = "d-mmm-yy", [16] = "d-mmm", [17] = "mmm-yy",
            [18] = "h:mm AM/PM", [19] = "h:mm:ss AM/PM", [20] = "h:mm", [21] = "h:mm:ss", [22] = "m/d/yy h:mm",
            [37] = "#,##0 ;(#,##0)", [38] = "#,##0 ;[Red](#,##0)", [39] = "#,##0.00;(#,##0.00)",
            [40] = "#,##0.00;[Red](#,##0.00)", [45] = "mm:ss", [46] = "[h]:mm:ss", [47] = "mmss.0",
            [48] = "##0.0E+0", [49] = "@",
        };

        private static readonly Dictionary<string, NumberFormat> Parsed = new Dictionary<string, NumberFormat>();

        /// <summary>
        /// The code of a built-in format id; "" for General and for ids without a fixed code.
        /// </summary>
        public static string BuiltInCode(int id)
        {
            return id != 0 && BuiltIn.TryGetValue(id, out var code) ? code : string.Empty;
        }

        /// <summary>
        /// The display text: "" when empty, TRUE/FALSE, the text itself, or the number through the
        /// format ("" or General: up to 15 significant digits).
        /// </summary>
        public static string Format(CellValue value, string formatString)
        {
            switch (value.Raw)
            {
                case null:
                    return string.Empty;
                case double number:
                    var format = Parse(formatString);
                    return format != null
                        ? format.Format(number, CultureInfo.InvariantCulture)
                        : number.ToString("G15", CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// The parsed format, or null for General and for codes that do not parse.
        /// </summary>
        private static NumberFormat Parse(string formatString)
        {
            if (string.IsNullOrEmpty(formatString) || formatString.Equals("General", StringComparison.OrdinalIgnoreCase))
                return null;
            lock (Parsed)
            {
                if (!Parsed.TryGetValue(formatString, out var format))
                {
                    format = new NumberFormat(formatString);
                    Parsed.Add(formatString, format.IsValid ? format : null);
                }
                return format != null && format.IsValid ? format : null;
            }
        }
    }
}
