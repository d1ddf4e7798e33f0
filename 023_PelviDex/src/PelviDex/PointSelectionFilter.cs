using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using DRADATOR.ModelRev;
using System.Collections.Generic;
using System.Linq;

namespace PelviDex
{
    /// <summary>
    /// Lets the user pick the elements of the given points, and control points when withControlPoints
    /// is set; a nested point is picked through its host family.
    /// </summary>
    public class PointSelectionFilter : ISelectionFilter
    {
        private readonly HashSet<ElementId> ids;
        private readonly HashSet<ElementId> controlIds;

        public PointSelectionFilter(Document doc, bool withControlPoints, List<LocationPointRev> points)
        {
            ids = new HashSet<ElementId>(points.Where(p => p.BlockId_ != null).Select(p => p.BlockId_));
            controlIds = withControlPoints ? new HashSet<ElementId>(BuildingControlPoint.GetBlocks(doc, false).Select(e => e.Id)) : new HashSet<ElementId>();
        }

        public bool AllowElement(Element e) =>
            ids.Contains(e.Id) || controlIds.Contains(e.Id)
            || (e is FamilyInstance fi && fi.GetSubComponentIds().Any(id => ids.Contains(id) || controlIds.Contains(id)));

        public bool AllowReference(Reference r, XYZ p) => true;
    }
}
