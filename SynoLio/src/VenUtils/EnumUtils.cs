using System;

namespace VenUtils
{
    /// <summary>
    /// Typed wrappers around Enum parsing for values read from model files.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// Parses a name (or number) into a value of T. Throws ArgumentNullException for null and
        /// ArgumentException for text that names no value.
        /// </summary>
        public static T Parse<T>(string value, bool ignoreCase = false) where T : struct, Enum
        {
            return (T)Enum.Parse(typeof(T), value, ignoreCase);
        }

        /// <summary>
        /// True when the text is exactly the name of a value of T.
        /// </summary>
        public static bool IsValidValue<T>(string value) where T : struct, Enum
        {
            return value != null && Enum.IsDefined(typeof(T), value);
        }
    }
}
