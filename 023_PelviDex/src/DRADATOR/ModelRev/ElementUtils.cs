using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// The point elements of the document or of the active view: layout points, with or without the
    /// control points.
    /// </summary>
    public static class ElementUtils
    {
        public static List<Element> GetElements(Document doc, bool curViewOnly, bool withControlPoints)
        {
            List<Element> points = LocationPointRev.GetBlocks(doc, !withControlPoints, curViewOnly);
            if (withControlPoints)
                points.AddRange(BuildingControlPoint.GetBlocks(doc, curViewOnly));
            return points;
        }
    }

    /// <summary>
    /// Window handles as dialog owners.
    /// </summary>
    public static class WinUtils
    {
        public static System.Windows.Forms.IWin32Window IWin32Window(IntPtr handle) => new PelviDex.Utils.RevWindowHandle(handle);
    }
}

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// Reads a point element into a BuildingControlPoint and writes its values back to the element.
    /// </summary>
    public static class BuildingControlPointUtils
    {
        public static bool GetBuildingControlPt(BuildingControlPoint pt, Autodesk.Revit.DB.Element e, Autodesk.Revit.DB.Document doc, bool controlPointsOnly) =>
            pt.CreateBuildingControlPointFromBlk(e, doc, controlPointsOnly);

        /// <summary>Writes number (with prefix), description, role and point type (FamilyType) to the element.</summary>
        public static void SetBuildingControlPtParams(BuildingControlPoint pt, Autodesk.Revit.DB.Document doc)
        {
            Autodesk.Revit.DB.Element e = doc.GetElement(pt.BlockId_);
            BuildingControlPoint.UpdatePointNumber(e, pt.PointString);
            BuildingControlPoint.UpdatePointDescription(e, pt.PointDesc);
            BuildingControlPoint.UpdatePointRole(e, pt.Role);
            BuildingControlPoint.UpdatePointType(e, pt.FamilyType);
        }
    }
}

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// The control points of the active document, read from their elements.
    /// </summary>
    public static class BuildingPointCollector
    {
        public static List<BuildingControlPoint> GetBuildingControlPts(Autodesk.Revit.UI.ExternalCommandData cmdData)
        {
            Autodesk.Revit.DB.Document doc = cmdData.Application.ActiveUIDocument.Document;
            var points = new List<BuildingControlPoint>();
            foreach (Autodesk.Revit.DB.Element e in BuildingControlPoint.GetBlocks(doc, false))
            {
                var pt = new BuildingControlPoint();
                if (pt.CreateBuildingControlPointFromBlk(e, doc, true))
                    points.Add(pt);
            }
            return points;
        }
    }

    /// <summary>
    /// The point set a point table works on: the manager of the points' model actions.
    /// </summary>
    public static class PointSetFactory
    {
        internal static VALRELIOManagerRev Create(Autodesk.Revit.UI.ExternalCommandData cmdData, List<BuildingControlPoint> points) =>
            new VALRELIOManagerRev(cmdData, points);
    }
}

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// Selection filters of the point tools.
    /// </summary>
    public static class FilterUtils
    {
        /// <summary>Model objects: elements placed in the model (with a location).</summary>
        public static Autodesk.Revit.UI.Selection.ISelectionFilter GenericObjFilter() => new PlacedObjectFilter();

        private sealed class PlacedObjectFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
        {
            public bool AllowElement(Autodesk.Revit.DB.Element e) => e.Location != null;
            public bool AllowReference(Autodesk.Revit.DB.Reference r, Autodesk.Revit.DB.XYZ p) => true;
        }
    }
}
