using System.Globalization;

namespace JalreTec
{
    /// <summary>
    /// Text helpers used by the Revit add-in.
    /// </summary>
    public static class Utils
    {
        public static bool IsNotEmpty(this string text) => !string.IsNullOrEmpty(text);

        /// <summary>What went wrong, for a command's message: the exception's kind and text.</summary>
        public static string getExceptionDetails(System.Exception ex) => ex.GetType().Name + ": " + ex.Message;

        /// <summary>The whole number in the text, 0 when it is not one ("24" gives 24).</summary>
        public static int ToInt(this string text) => int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int i) ? i : 0;
    }

    /// <summary>
    /// Point look-ups of the Revit tools.
    /// </summary>
    public static class Global
    {
        /// <summary>All point elements, nested ones too (of the active view or the document; with or without control points).</summary>
        public static System.Collections.Generic.List<Autodesk.Revit.DB.Element> Get_Location_PointsNested(Autodesk.Revit.DB.Document doc, bool curViewOnly, bool withControlPoints) =>
            DRADATOR.ModelRev.ElementUtils.GetElements(doc, curViewOnly, withControlPoints);
    }
}
