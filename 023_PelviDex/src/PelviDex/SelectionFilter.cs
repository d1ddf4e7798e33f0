using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using DRADATOR.ModelRev;
using System.Collections.Generic;

namespace PelviDex
{
    /// <summary>
    /// Lets the user pick layout points (GTP instances) and, when withControlPoints is set, control
    /// points; given a list of elements, only those.
    /// </summary>
    public class SelectionFilter : ISelectionFilter
    {
        private readonly Document doc;
        private readonly bool withControlPoints;
        private readonly List<Element> only;

        public SelectionFilter(Document doc, bool withControlPoints, List<Element> only)
        {
            this.doc = doc;
            this.withControlPoints = withControlPoints;
            this.only = only;
        }

        public bool AllowElement(Element e)
        {
            if (only != null && !only.Exists(o => o.Id == e.Id))
                return false;
            return LocationPointRev.GetBlocks(doc, true, false).Exists(o => o.Id == e.Id)
                || (withControlPoints && BuildingControlPoint.GetBlocks(doc, false).Exists(o => o.Id == e.Id));
        }

        public bool AllowReference(Reference r, XYZ p) => true;
    }
}
