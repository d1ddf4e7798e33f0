using System.Globalization;

namespace JalreTec
{
    /// <summary>
    /// Text helpers used by the Revit add-in.
    /// </summary>
    public static class Utils
    {
        public static bool IsNotEmpty(this string text) => !string.IsNullOrEmpty(text);

        /// <summary>The whole number in the text, 0 when it is not one ("24" gives 24).</summary>
        public static int ToInt(this string text) => int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int i) ? i : 0;
    }
}
