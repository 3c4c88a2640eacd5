// Stand-in for DevExpress.Utils.FormatInfo, written from this program's callers: how a grid shows a
// value (format type, format string and provider).
using System;

namespace DevExpress.Utils
{
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;
        public IFormatProvider Format { get; set; }

        /// <summary>The value as text: formatted with FormatString and Format when it has a format type and string.</summary>
        public string GetDisplayText(object value)
        {
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && value is IFormattable formattable)
                return formattable.ToString(FormatString, Format);
            return Convert.ToString(value, Format);
        }
    }
}
