using Autodesk.Revit.DB;

namespace SharedUtils
{
    /// <summary>
    /// Element helpers of the selection filters.
    /// </summary>
    public static class Utils
    {
        public static ElementId ID(this Element e) => e.Id;

        /// <summary>The element as a BIM object.</summary>
        public static Element GetBimObject(this Element e) => e;

        /// <summary>The element's metadata: its category, where that takes bound parameters (null otherwise).</summary>
        public static Category GetMetaObject(this Element e) =>
            e.Category != null && e.Category.AllowsBoundParameters ? e.Category : null;
    }
}
