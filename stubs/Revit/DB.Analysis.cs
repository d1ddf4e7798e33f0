// Stand-in for the Revit API analysis display and point clouds (Autodesk.Revit.DB.Analysis:
// AnalysisDisplayStyle and its settings, SpatialFieldManager, AnalysisResultSchema, field values;
// Autodesk.Revit.DB.PointClouds: multi-plane filters, cloud points) and the face measures they use
// (area, UV box, evaluation, projection). A point cloud holds its points in memory; a spatial field
// manager keeps the results it is given and logs them to the document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.PointClouds;

namespace Autodesk.Revit.DB
{
    public partial class UV
    {
        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
        public static UV operator /(UV a, double d) => new UV(a.U / d, a.V / d);
    }

    public partial class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; }
        public UV Max { get; }
    }

    public abstract partial class Face
    {
        // The face's own frame: origin at the first loop corner, U along the first edge, V = normal x U.
        private XYZ U => (Loop[1] - Loop[0]).Normalize();
        private XYZ V => ComputeNormal(null).CrossProduct(U);
        private UV ToUV(XYZ p) => new UV((p - Loop[0]).DotProduct(U), (p - Loop[0]).DotProduct(V));

        /// <summary>The area of the boundary loop.</summary>
        public double Area
        {
            get
            {
                var n = XYZ.Zero;
                for (int i = 0; i < Loop.Count; i++) n = n + Loop[i].CrossProduct(Loop[(i + 1) % Loop.Count]);
                return n.GetLength() / 2;
            }
        }
        public BoundingBoxUV GetBoundingBox()
        {
            var uv = Loop.Select(ToUV).ToList();
            return new BoundingBoxUV(uv.Min(p => p.U), uv.Min(p => p.V), uv.Max(p => p.U), uv.Max(p => p.V));
        }
        public XYZ Evaluate(UV p) => Loop[0] + U * p.U + V * p.V;
        /// <summary>The nearest point of the face's plane; null when it falls outside the face's UV box.</summary>
        public IntersectionResult Project(XYZ p)
        {
            XYZ n = ComputeNormal(null);
            double d = (p - Loop[0]).DotProduct(n);
            XYZ q = p - n * d;
            UV uv = ToUV(q);
            var box = GetBoundingBox();
            if (uv.U < box.Min.U - 1e-9 || uv.U > box.Max.U + 1e-9 || uv.V < box.Min.V - 1e-9 || uv.V > box.Max.V + 1e-9) return null;
            return new IntersectionResult { XYZPoint = q, UVPoint = uv, Distance = Math.Abs(d) };
        }
    }

    public partial class PlanarFace
    {
        public bool OrientationMatchesSurfaceOrientation => true;
    }

    public partial class View
    {
        public ElementId AnalysisDisplayStyleId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class PointCloudInstance
    {
        /// <summary>The cloud's points, in its own coordinates (model building).</summary>
        public List<XYZ> Points { get; } = new List<XYZ>();
        public SelectionFilterAction FilterAction { get; set; }
        public PointCloudFilter SelectionFilter { get; private set; }
        public void SetSelectionFilter(PointCloudFilter filter) => SelectionFilter = filter;
        /// <summary>Up to numPoints of the points that pass the filter.</summary>
        public PointCollection GetPoints(PointCloudFilter filter, double averageDistance, int numPoints) =>
            new PointCollection(Points.Where(p => filter == null || filter.Passes(p)).Take(numPoints).Select(p => new CloudPoint((float)p.X, (float)p.Y, (float)p.Z, 0)));
    }
}

namespace Autodesk.Revit.DB.PointClouds
{
    public enum SelectionFilterAction { Ignore = 0, Highlight = 1, Isolate = 2 }

    public partial class CloudPoint
    {
        public CloudPoint(float x, float y, float z, int color) { X = x; Y = y; Z = z; Color = color; }
        public float X { get; }
        public float Y { get; }
        public float Z { get; }
        public int Color { get; }
        public static implicit operator XYZ(CloudPoint p) => new XYZ(p.X, p.Y, p.Z);
    }

    public partial class PointCollection : IEnumerable<CloudPoint>
    {
        private readonly List<CloudPoint> points;
        internal PointCollection(IEnumerable<CloudPoint> points) { this.points = points.ToList(); }
        public int Count => points.Count;
        public IEnumerator<CloudPoint> GetEnumerator() => points.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Passes the points on the positive (normal) side of every plane.</summary>
    public partial class PointCloudFilter
    {
        private readonly List<Plane> planes;
        internal PointCloudFilter(IEnumerable<Plane> planes) { this.planes = planes.ToList(); }
        public bool Passes(XYZ p) => planes.All(pl => pl.SignedDistanceTo(p) >= 0);
    }

    public static partial class PointCloudFilterFactory
    {
        public static PointCloudFilter CreateMultiPlaneFilter(IList<Plane> planes) => new PointCloudFilter(planes);
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    public partial class AnalysisDisplayColoredSurfaceSettings
    {
        public bool ShowGridLines { get; set; } = true;
    }

    public partial class AnalysisDisplayColorEntry
    {
        public AnalysisDisplayColorEntry(Color color, double value) { Color = color; Value = value; }
        public Color Color { get; }
        public double Value { get; }
    }

    public partial class AnalysisDisplayColorSettings
    {
        private List<AnalysisDisplayColorEntry> intermediate = new List<AnalysisDisplayColorEntry>();
        public Color MaxColor { get; set; }
        public Color MinColor { get; set; }
        public void SetIntermediateColors(IList<AnalysisDisplayColorEntry> entries) => intermediate = entries.ToList();
        public IList<AnalysisDisplayColorEntry> GetIntermediateColors() => intermediate.ToList();
    }

    public partial class AnalysisDisplayLegendSettings
    {
        public int NumberOfSteps { get; set; }
        public double Rounding { get; set; }
        public bool ShowLegend { get; set; }
        public bool ShowDataDescription { get; set; }
    }

    public partial class AnalysisDisplayStyle : Element
    {
        private AnalysisDisplayStyle(Document doc) : base(doc) { }
        public AnalysisDisplayColorSettings ColorSettings { get; private set; }
        public AnalysisDisplayLegendSettings LegendSettings { get; private set; }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document doc, string name, AnalysisDisplayColoredSurfaceSettings surface,
            AnalysisDisplayColorSettings colors, AnalysisDisplayLegendSettings legend)
        {
            doc.CheckModifiable();
            if (new FilteredElementCollector(doc).OfClass(typeof(AnalysisDisplayStyle)).Any(e => e.Name == name))
                throw new Exceptions.ApplicationException("An analysis display style named " + name + " already exists.");
            return doc.Add(new AnalysisDisplayStyle(doc) { Name = name, ColorSettings = colors, LegendSettings = legend });
        }
    }

    public partial class AnalysisResultSchema
    {
        public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<string> UnitNames { get; private set; } = new List<string>();
        public IList<double> UnitMultipliers { get; private set; } = new List<double>();
        public int CurrentUnits { get; set; }
        public void SetUnits(IList<string> names, IList<double> multipliers)
        {
            if (names.Count != multipliers.Count) throw new ArgumentException("Unit names and multipliers differ in number.");
            UnitNames = names.ToList();
            UnitMultipliers = multipliers.ToList();
        }
    }

    public partial class ValueAtPoint
    {
        public ValueAtPoint(IList<double> values) { Values = values.ToList(); }
        public IList<double> Values { get; }
    }

    public partial class FieldDomainPointsByUV
    {
        public FieldDomainPointsByUV(IList<UV> points) { Points = points.ToList(); }
        public IList<UV> Points { get; }
    }

    public partial class FieldValues
    {
        public FieldValues(IList<ValueAtPoint> values) { Values = values.ToList(); }
        public IList<ValueAtPoint> Values { get; }
    }

    /// <summary>A view's analysis results: registered schemas and primitives (a face each) with their values.</summary>
    public partial class SpatialFieldManager : Element
    {
        private static readonly Dictionary<View, SpatialFieldManager> managers = new Dictionary<View, SpatialFieldManager>();
        private readonly View view;
        private readonly List<AnalysisResultSchema> schemas = new List<AnalysisResultSchema>();
        private readonly List<Reference> primitives = new List<Reference>();
        private SpatialFieldManager(View view, int measurements) : base(view.Document) { this.view = view; NumberOfMeasurements = measurements; }
        public int NumberOfMeasurements { get; }
        public IList<string> MeasurementNames { get; private set; } = new List<string>();

        public static SpatialFieldManager GetSpatialFieldManager(View view) => managers.TryGetValue(view, out var m) ? m : null;
        public static SpatialFieldManager CreateSpatialFieldManager(View view, int measurements)
        {
            if (managers.ContainsKey(view)) throw new Exceptions.ApplicationException("The view already has a spatial field manager.");
            return managers[view] = new SpatialFieldManager(view, measurements);
        }
        public AnalysisResultSchema GetResultSchema(int index) =>
            index >= 0 && index < schemas.Count ? schemas[index] : throw new ArgumentException("No result schema is registered at index " + index + ".");
        public int RegisterResult(AnalysisResultSchema schema) { schemas.Add(schema); return schemas.Count - 1; }
        public void SetMeasurementNames(IList<string> names) => MeasurementNames = names.ToList();
        public int AddSpatialFieldPrimitive(Reference reference) { primitives.Add(reference); return primitives.Count - 1; }
        public void UpdateSpatialFieldPrimitive(int index, FieldDomainPointsByUV points, FieldValues values, int schemaIndex)
        {
            if (values.Values.Any(v => v.Values.Count != NumberOfMeasurements))
                throw new ArgumentException("Each value needs " + NumberOfMeasurements + " measurements.");
            view.Document.Log($"view '{view.Name}' result '{GetResultSchema(schemaIndex).Name}' on {primitives[index].ElementId}: {points.Points.Count} points, " +
                string.Join(" ", values.Values.Select(v => v.Values[0].ToString("0.###", System.Globalization.CultureInfo.InvariantCulture))));
        }
    }
}
