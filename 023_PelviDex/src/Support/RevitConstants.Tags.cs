using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    internal sealed partial class RevitConstants
    {
        /// <summary>Whether the document holds changes (new elements or values) since it was opened or saved.</summary>
        public static bool NeedsRegeneration(Document doc) => doc.IsModified;

        /// <summary>The spot coordinates and spot elevations of the active view (or of the whole model).</summary>
        public static List<Element> GetElementsInView(Document doc, bool curViewOnly)
        {
            var found = new List<Element>();
            foreach (var category in new[] { BuiltInCategory.OST_SpotCoordinates, BuiltInCategory.OST_SpotElevations })
                found.AddRange(curViewOnly && doc.ActiveView != null
                    ? new FilteredElementCollector(doc, doc.ActiveView.Id).OfCategory(category).ToElements()
                    : new FilteredElementCollector(doc).OfCategory(category).ToElements());
            return found;
        }

        /// <summary>Drops the points that already carry one of the spot dimensions (one at the point's location).</summary>
        public static void RemovePointsAlreadyTagged(List<Element> points, List<Element> spots)
        {
            List<XYZ> origins = spots.OfType<SpotDimension>().Select(s => s.Origin).ToList();
            points.RemoveAll(e => GetRevitElementLocation(e.Location) is XYZ p && Find(p, origins) != -1);
        }

        /// <summary>The point tag type, "GTPTag"; null when the document has none.</summary>
        public static FamilySymbol GetDefaultPointType(Document doc) => FindFamilySymbol(GetFamilySymbols(doc), "GTPTag");
    }
}
