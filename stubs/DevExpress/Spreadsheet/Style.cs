// Stand-in for DevExpress.Spreadsheet.Style (with the workbook's style list, font and fill), written from this program's callers.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// The named cell styles of a workbook.
    /// </summary>
    public class StyleCollection
    {
        private readonly Dictionary<string, Style> _styles = new Dictionary<string, Style>(StringComparer.OrdinalIgnoreCase);

        internal StyleCollection()
        {
        }

        /// <summary>
        /// Adds a plain style; the name must not be in use.
        /// </summary>
        public Style Add(string name)
        {
            if (_styles.ContainsKey(name))
                throw new ArgumentException($"The workbook already has a style named \"{name}\".", nameof(name));
            var style = new Style();
            _styles.Add(name, style);
            return style;
        }
    }

    /// <summary>
    /// A named cell style: font weight and fill.
    /// </summary>
    public class Style
    {
        internal Style()
        {
        }

        public SpreadsheetFont Font { get; } = new SpreadsheetFont();
        public Fill Fill { get; } = new Fill();
    }

    /// <summary>
    /// The font of a style.
    /// </summary>
    public class SpreadsheetFont
    {
        public bool Bold { get; set; }
    }

    /// <summary>
    /// The fill of a style.
    /// </summary>
    public class Fill
    {
        public Color BackgroundColor { get; set; } = Color.Empty;
        public PatternType PatternType { get; set; }
    }

    /// <summary>
    /// Fill patterns.
    /// </summary>
    public enum PatternType
    {
        None,
        Solid,
    }
}
