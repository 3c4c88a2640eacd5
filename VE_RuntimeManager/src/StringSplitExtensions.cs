using System;

namespace VE_RuntimeManager
{
    /// <summary>
    /// string.Split(string) of newer frameworks, which .NET Framework 4.8 lacks.
    /// </summary>
    internal static class StringSplitExtensions
    {
        /// <summary>
        /// Splits the text at each occurrence of the separator, keeping empty parts.
        /// </summary>
        internal static string[] Split(this string text, string separator)
        {
            return text.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
