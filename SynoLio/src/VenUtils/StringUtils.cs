using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VenUtils
{
    /// <summary>
    /// String helpers: name-based ids, unique names, text replacement and display phrases.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Whether the two strings are equal, counting null and empty as one.
        /// </summary>
        public static bool EqualOrBothNOE(this string a, string b) =>
            string.IsNullOrEmpty(a) ? string.IsNullOrEmpty(b) : a == b;

        /// <summary>
        /// Returns a GUID string ("D" format) computed from the name, so the same name always
        /// gives the same id (null counts as the empty name).
        /// </summary>
        public static string CreateGuid(this string name)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(name ?? string.Empty));
                return new Guid(hash).ToString();
            }
        }

        /// <summary>
        /// Returns the first name that isUniqueValid accepts. When tryBaseNameFirst is set and
        /// applyFirstNumbering is not, the base name itself is tried first; then
        /// baseName + suffixSeparator + n for n = nextSuffix, nextSuffix + 1, ...
        /// </summary>
        public static string CreateUniqueName(this string baseName, Func<string, bool> isUniqueValid,
            bool tryBaseNameFirst = false, int nextSuffix = 1, string suffixSeparator = "",
            bool applyFirstNumbering = false)
        {
            if (tryBaseNameFirst && !applyFirstNumbering && isUniqueValid(baseName))
                return baseName;
            for (int n = nextSuffix; ; n++)
            {
                string candidate = baseName + suffixSeparator + n;
                if (isUniqueValid(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// The highest number n among the names that are baseName followed by n; null when there
        /// is none.
        /// </summary>
        public static int? GetHighestNumericSuffix(this IEnumerable<string> names, string baseName) =>
            names.Where(n => n != null && n.StartsWith(baseName) && n.Length > baseName.Length)
                .Select(n => int.TryParse(n.Substring(baseName.Length), out var suffix) ? suffix : (int?)null)
                .Max();

        /// <summary>
        /// Replaces the characters from start to stop (both inclusive, as in parser token
        /// indexes) with newText.
        /// </summary>
        public static string ReplaceTextRange(this string text, int start, int stop, string newText)
        {
            return text.Substring(0, start) + newText + text.Substring(stop + 1);
        }

        /// <summary>
        /// Splits at each delimiter and keeps the delimiters as tokens of their own, so operands
        /// (empty ones too) sit at even indexes: "a*(b" gives "a", "*", "", "(", "b".
        /// </summary>
        public static string[] SplitWithDelimiters(this string text, char[] delimiters)
        {
            var parts = new List<string>();
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (Array.IndexOf(delimiters, text[i]) < 0)
                    continue;
                parts.Add(text.Substring(start, i - start));
                parts.Add(text[i].ToString());
                start = i + 1;
            }
            parts.Add(text.Substring(start));
            return parts.ToArray();
        }

        /// <summary>
        /// Splits a camel-case name into words: "AuxiliaryVariable" gives "Auxiliary Variable",
        /// "VElementVariable" gives "V Element Variable". Letter case is kept.
        /// </summary>
        public static string CamelCaseToPhrase(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var sb = new StringBuilder(text.Length + 8);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (i > 0 && char.IsUpper(c))
                {
                    char prev = text[i - 1];
                    bool nextIsLower = i + 1 < text.Length && char.IsLower(text[i + 1]);
                    if (char.IsLower(prev) || char.IsDigit(prev) || (char.IsUpper(prev) && nextIsLower))
                        sb.Append(' ');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The date and time as digits only, "yyyyMMddHHmmss" (2024-03-05 14:07:09 gives
        /// "20240305140709").
        /// </summary>
        public static string DateTimeToAsciiNumericString(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Eleven random lower-case letters and digits, e.g. to set a backup file's name apart.
        /// </summary>
        public static string GetRandomString() => System.IO.Path.GetRandomFileName().Replace(".", "");
    }
}
