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

namespace Autodesk.Revit.DB
{
    using System.Collections.Generic;

    public enum SetComparisonResult { Disjoint = 4, Overlap = 8, Subset = 16, Superset = 32, Equal = 64 }

    public partial class IntersectionResultArray
    {
        private readonly List<IntersectionResult> items = new List<IntersectionResult>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IntersectionResult get_Item(int i) => items[i];
        public void Append(IntersectionResult r) => items.Add(r);
    }

    public abstract partial class Curve
    {
        /// <summary>Where two bound lines cross (in plan, at this line's height): Overlap with the point, else Disjoint.</summary>
        public SetComparisonResult Intersect(Curve other, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            XYZ d1 = p1 - p0, d2 = other.p1 - other.p0, w = other.p0 - p0;
            double den = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(den) < 1e-12) return SetComparisonResult.Disjoint;
            double t = (w.X * d2.Y - w.Y * d2.X) / den, u = (w.X * d1.Y - w.Y * d1.X) / den;
            if (t < -1e-9 || t > 1 + 1e-9 || u < -1e-9 || u > 1 + 1e-9) return SetComparisonResult.Disjoint;
            results.Append(new IntersectionResult { XYZPoint = p0 + d1 * t, Parameter = t * Length });
            return SetComparisonResult.Overlap;
        }
    }
}
