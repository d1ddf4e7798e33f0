using System;

namespace Support
{
    /// <summary>
    /// Text helpers of the point classes.
    /// </summary>
    public static partial class StringExtensions
    {
        /// <summary>With truncate, the text before the first separator ("ABC_1" gives "ABC").</summary>
        internal static string StringTrimmerExt(this string text, string separator, RevitConstants.SuffixOption option)
        {
            int at = text.IndexOf(separator, StringComparison.Ordinal);
            return at < 0 ? text : text.Substring(0, at);
        }

        /// <summary>The point type of a point family's type name, upper case ("Wall Pt" gives "WALL PT"); null for none.</summary>
        public static string name_Family_VALRELIO(this string name) =>
            string.IsNullOrWhiteSpace(name) ? null : name.Trim().ToUpperInvariant();
    }
}
