using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using RMD = DRADATOR.ModelRev;

namespace SSONET
{
    /// <summary>
    /// The connect-points steps (CmdConnectPoints): points, ids, picks, lengths (feet are Revit's
    /// internal unit) and the site matrices of the coordinate-system tree.
    /// </summary>
    public static partial class AplInterfaceFunctions
    {
        public static XYZ convertPoint(RMD.LocationPointRev lp) => lp.Location;
        public static int getIntegerElementId(ElementId id) => (int)id.Value;
        public static ElementId getNullElementId() => ElementId.InvalidElementId;
        public static void addElementToList(List<Element> list, Element e) => list.Add(e);
        public static double convertFromFootInt(Level lvl) => lvl.Elevation;
        public static double convertFeettoInt(double feet) => feet;
        public static ISelectionFilter getVALRELIOSelectionFilter(Document doc, bool allowNested) => new RMD.VALRELIOSelFilter(doc, allowNested);
        public static IList<Reference> getSelection(Selection sel, ObjectType type, ISelectionFilter filter, string prompt) => sel.PickObjects(type, filter, prompt);
        public static void invertMatrix(ref Matrix3D m) => m.Invert();
        public static Point3D multiplyMatrixByPoint(Point3D p, Matrix3D m) => m.Transform(p);
        public static double convertfromWindowMedia(ref Point3D p) => p.Z;

        /// <summary>Orders the points by number: ascending for a positive order, descending otherwise.</summary>
        public static void sortVALRELIOLocations(List<RMD.LocationPointRev> pts, int order) =>
            pts.Sort((a, b) => order > 0 ? a.PointNumber.CompareTo(b.PointNumber) : b.PointNumber.CompareTo(a.PointNumber));
        /// <summary>Drops the points with a fractional number (12.5 sits between 12 and 13).</summary>
        public static void VALRELIOLocationsRemoveDecimals(List<RMD.LocationPointRev> pts) => pts.RemoveAll(p => p.PointNumber != System.Math.Floor(p.PointNumber));
        /// <summary>Each point's id becomes its whole point number, which the numbered joins compare.</summary>
        public static void VALRELIOLocationSetToInteger(List<RMD.LocationPointRev> pts) => pts.ForEach(p => p.BlockId_ = new ElementId((long)p.PointNumber));
    }
}
