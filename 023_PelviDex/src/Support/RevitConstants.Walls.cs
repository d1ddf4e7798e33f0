using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Support
{
    /// <summary>The wall helpers (CmdAddWallPts): walls, face directions and points along an edge.</summary>
    internal sealed partial class RevitConstants
    {
        public static List<Element> GetWalls(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Wall)).ToList();

        public static List<Element> GetElementsOfCategory(Document doc, BuiltInCategory category) => Collect_Elements(doc, category).ToList();

        public static double Distance(XYZ a, XYZ b) => a.DistanceTo(b);

        /// <summary>Whether the direction is vertical (up or down) within the tolerance.</summary>
        public static bool IsVertical(XYZ direction, double tolerance) => Math.Abs(Math.Abs(direction.Z) - 1.0) < tolerance;

        /// <summary>
        /// The count points that divide the edge evenly, between trackOffset past its start and
        /// finishOffset before its end (the ends themselves not included); none for a count below 1.
        /// </summary>
        public static void GetCurveXYZ(Edge edge, int count, ref List<XYZ> points, double trackOffset, double finishOffset)
        {
            XYZ a = edge.Evaluate(0), b = edge.Evaluate(1);
            double length = a.DistanceTo(b) - trackOffset - finishOffset;
            if (count < 1 || length <= 0)
                return;
            XYZ dir = (b - a).Normalize();
            for (int i = 1; i <= count; i++)
                points.Add(a + dir * (trackOffset + length * i / (count + 1)));
        }

        public static string DoubleToString(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>
        /// Places a wall point as the other point commands do (no level parameter); the layer's
        /// distance from the wall centre is the dialog's and is not kept on the point.
        /// </summary>
        public static FamilyInstance CreateAdaptiveInstance(XYZ point, FamilySymbol symbol, Document doc, string number, string label, double layerDistanceFromCenter, string elementRef, string familyName) =>
            CreateAdaptiveInstance(point, symbol, doc, number, label, "", elementRef, familyName);
    }
}
