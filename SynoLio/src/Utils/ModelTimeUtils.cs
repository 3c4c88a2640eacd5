using System;
using System.Globalization;

namespace SynoLio.Utils
{
    /// <summary>
    /// Time labels read from data files, put in one text form so that labels naming the same time
    /// match: a number in the invariant culture ("2.5"), a date and time in the sortable form
    /// ("2020-01-31T00:00:00").
    /// </summary>
    public static class ModelTimeUtils
    {
        /// <summary>
        /// The label in its text form. A run on calendar time reads a date first, so "2020-01-31"
        /// stays a date; a relative run reads a number first. Text that is neither is returned
        /// trimmed.
        /// </summary>
        public static string ParseTimeValue(string timeText, IModelRunConfig runConfig)
        {
            var text = (timeText ?? string.Empty).Trim();
            if (runConfig != null && runConfig.UsingCalendarTime && TryParseDate(text, out var date))
                return date.ToString("s", CultureInfo.InvariantCulture);
            return ParseTimeValue(text);
        }

        /// <summary>
        /// The label in its text form: a number if it reads as one, else a date.
        /// </summary>
        public static string ParseTimeValue(string timeText)
        {
            var text = (timeText ?? string.Empty).Trim();
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                return number.ToString("R", CultureInfo.InvariantCulture);
            if (TryParseDate(text, out var date))
                return date.ToString("s", CultureInfo.InvariantCulture);
            return text;
        }

        private static bool TryParseDate(string text, out DateTime date)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                   || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
        }
    }
}
