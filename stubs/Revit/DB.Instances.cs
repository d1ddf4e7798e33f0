// Stand-in for the Revit API members the point commands read: the built-in "Family and Type",
// reference level and offset parameters, a family's types, a view's temporary isolation (every other
// model element hidden until DisableTemporaryViewMode), a line's points by parameter and where a line
// runs inside a solid (SolidCurveIntersection).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>A built-in parameter worked out from the element (read-only), or null.</summary>
        internal Parameter BuiltInValue(BuiltInParameter bip)
        {
            if (TypeValue(bip) is Parameter typeValue)
                return typeValue;
            if (bip == BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM && this is FamilyInstance fi)
                return new Parameter(this, "Family and Type", StorageType.String, fi.Symbol.Family.Name + ": " + fi.Symbol.Name) { BuiltIn = bip, IsReadOnly = true };
            if (bip == BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM && this is FabricationPart)
                return new Parameter(this, "Family and Type", StorageType.String, Name) { BuiltIn = bip, IsReadOnly = true };
            // the content definition, which the hanger commands also read by number as the hanger type
            if ((bip == BuiltInParameter.FABRICATION_CONTENTDEFINITION_NAME || (long)bip == -1140339) && this is FabricationPart fp)
                return new Parameter(this, "Content", StorageType.String, fp.Content) { BuiltIn = bip, IsReadOnly = true };
            if (bip == BuiltInParameter.FABRICATION_SERVICE_NAME && this is FabricationPart sp)
                return new Parameter(this, "Service", StorageType.String, sp.Service) { BuiltIn = bip, IsReadOnly = true };
            if (bip == BuiltInParameter.RBS_START_LEVEL_PARAM && this is MEPCurve)
                return new Parameter(this, "Reference Level", StorageType.ElementId, LevelId) { BuiltIn = bip, IsReadOnly = true };
            if ((bip == BuiltInParameter.RBS_PIPE_DIAMETER_PARAM || bip == BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM) && this is MEPCurve)
                return LookupParameter("Diameter");
            // a curve's offset: the height of its start above its level
            if (bip == BuiltInParameter.RBS_OFFSET_PARAM && this is MEPCurve && Location is LocationCurve lc)
                return new Parameter(this, "Offset", StorageType.Double, lc.Curve.GetEndPoint(0).Z - ((Document.GetElement(LevelId) as Level)?.Elevation ?? 0)) { BuiltIn = bip, IsReadOnly = true };
            return null;
        }
    }

    public partial class Family
    {
        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.AllElements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public partial class View
    {
        public void IsolateElementsTemporary(ICollection<ElementId> ids)
        {
            foreach (var e in Document.AllElements.Where(e => !(e is ElementType) && !(e is View) && !(e is Family) && !ids.Contains(e.Id)))
            {
                hidden.Add(e.Id);
                temporary.Add(e.Id);
            }
            Document.Log($"view '{Name}' isolates {string.Join(",", ids)} for now");
        }
    }

    public partial class SolidCurveIntersectionOptions { }

    public partial class CurveExtents
    {
        public double StartParameter { get; internal set; }
        public double EndParameter { get; internal set; }
    }

    /// <summary>The pieces of a line inside a solid, as distances from the line's start.</summary>
    public partial class SolidCurveIntersection
    {
        internal readonly List<CurveExtents> segments = new List<CurveExtents>();
        internal Curve curve;
        public int SegmentCount => segments.Count;
        public Curve GetCurveSegment(int i) => Line.CreateBound(curve.Evaluate(segments[i].StartParameter, false), curve.Evaluate(segments[i].EndParameter, false));
        public CurveExtents GetCurveSegmentExtents(int i) => segments[i];
    }

    public partial class Solid
    {
        /// <summary>
        /// Where the line crosses the solid's planar faces, sorted along it and paired as entry and exit
        /// (a closed solid is crossed an even number of times); the line's ends inside count as crossings.
        /// </summary>
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            XYZ a = curve.GetEndPoint(0), b = curve.GetEndPoint(1), d = (b - a).Normalize();
            double length = a.DistanceTo(b);
            var hits = new List<double>();
            foreach (Face f in Faces)
            {
                XYZ n = f.ComputeNormal(new UV(0, 0));
                double den = n.DotProduct(d);
                if (System.Math.Abs(den) < 1e-12) continue;
                double t = n.DotProduct(f.Loop[0] - a) / den;
                if (t < -1e-9 || t > length + 1e-9 || !Inside(f.Loop, a + d * t, n)) continue;
                if (!hits.Any(h => System.Math.Abs(h - t) < 1e-9)) hits.Add(t);
            }
            if (Contains(a)) hits.Add(0);
            if (Contains(b)) hits.Add(length);
            hits = hits.Distinct().OrderBy(t => t).ToList();
            var result = new SolidCurveIntersection { curve = curve };
            for (int i = 0; i + 1 < hits.Count; i += 2)
                result.segments.Add(new CurveExtents { StartParameter = hits[i], EndParameter = hits[i + 1] });
            return result;
        }

        /// <summary>Whether the point lies strictly inside: behind every face (a convex solid).</summary>
        private bool Contains(XYZ p) => Faces.All(f => f.ComputeNormal(new UV(0, 0)).DotProduct(p - f.Loop[0]) < -1e-9);

        /// <summary>Whether a point of the face's plane lies within its (convex) loop.</summary>
        private static bool Inside(List<XYZ> loop, XYZ p, XYZ n)
        {
            for (int i = 0; i < loop.Count; i++)
                if ((loop[(i + 1) % loop.Count] - loop[i]).CrossProduct(p - loop[i]).DotProduct(n) < -1e-9)
                    return false;
            return true;
        }
    }
}
