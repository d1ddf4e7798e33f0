using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>
    /// The conduit-run helpers (CmdConduitStubUps): a run's slope, points along it, and the elements a
    /// run can clash with.
    /// </summary>
    internal sealed partial class RevitConstants
    {
        /// <summary>The Revit links placed in the active view.</summary>
        public static List<Element> colActiveViewRVTLinks(Document doc) =>
            new FilteredElementCollector(doc, doc.ActiveView.Id).OfCategory(BuiltInCategory.OST_RvtLinks).ToList();

        /// <summary>The slope of the line from a to b, in degrees from horizontal (0 flat, 90 vertical).</summary>
        public static double AngleBetween2Line(XYZ a, XYZ b)
        {
            XYZ d = b - a;
            return Math.Atan2(Math.Abs(d.Z), Math.Sqrt(d.X * d.X + d.Y * d.Y)) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Points every spacing feet along the curve, from offsetBottom past its start up to offsetTop
        /// before its end (both ends included when they fall on the spacing); none for no spacing.
        /// </summary>
        public static void PointsAlongLine(LocationCurve lc, int spacing, ref List<XYZ> points, double offsetTop, double offsetBottom)
        {
            if (spacing <= 0)
                return;
            XYZ a = lc.Curve.GetEndPoint(0), b = lc.Curve.GetEndPoint(1);
            double length = a.DistanceTo(b);
            XYZ dir = (b - a).Normalize();
            for (double d = offsetBottom; d <= length - offsetTop + 1e-9; d += spacing)
                points.Add(a + dir * d);
        }

        public static string ElementIdToString(ElementId id) => id.ToString();

        public static List<Element> WallFoundations_Values(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(WallFoundation)).ToList();
        public static List<Element> Floors_Values(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Floor)).ToList();
        public static List<Element> Parts_Values(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Part)).ToList();
        /// <summary>The parts made from filled regions.</summary>
        public static List<Element> GetPartOfFilledRegion(Document doc) =>
            Parts_Values(doc).Where(p => p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_CATEGORY)?.AsValueString() == "Filled region").ToList();
        /// <summary>The parts made from structural foundations.</summary>
        public static List<Element> Parts_Structural(Document doc) =>
            Parts_Values(doc).Where(p => p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_CATEGORY)?.AsValueString() == "Structural Foundations").ToList();
    }
}
