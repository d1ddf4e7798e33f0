// Stand-in for the Revit API projection result (Autodesk.Revit.DB.IntersectionResult) and
// Curve.Project: the nearest point of a bound line to a point, by plain vector math.
using System;

namespace Autodesk.Revit.DB
{
    public partial class IntersectionResult
    {
        public XYZ XYZPoint { get; set; }
        public UV UVPoint { get; set; }
        public double Parameter { get; set; }
        public double Distance { get; set; }
    }

    public abstract partial class Curve
    {
        /// <summary>The point of the (bound) curve nearest to p, with its parameter and distance.</summary>
        public IntersectionResult Project(XYZ p)
        {
            XYZ d = p1 - p0;
            double len2 = d.DotProduct(d);
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, (p - p0).DotProduct(d) / len2));
            XYZ q = p0 + d * t;
            return new IntersectionResult { XYZPoint = q, Parameter = t * Math.Sqrt(len2), Distance = q.DistanceTo(p) };
        }
    }
}
