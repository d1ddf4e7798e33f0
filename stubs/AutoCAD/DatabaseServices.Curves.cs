// Stand-in for Autodesk.AutoCAD.DatabaseServices curves: curve parameters and offsets, lightweight
// polylines (straight segments), 2D/3D polylines with their vertex objects, and removing from a
// DBObjectCollection. A curve's parameter here is the distance along it from its start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Curve
    {
        public virtual double StartParam => 0;
        public virtual double EndParam => Length;
        public virtual double GetDistanceAtParameter(double param) => param;

        /// <summary>Copies at the distance: lines to the right of their direction (in plan) for a
        /// positive distance, to the left for a negative one; circles with the radius grown by it.</summary>
        public virtual DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var c = new DBObjectCollection();
            if (this is Line l)
            {
                Vector3d side = RightOf(l.StartPoint, l.EndPoint) * offsetDist;
                c.Add(new Line(l.StartPoint + side, l.EndPoint + side) { Layer = Layer });
            }
            else if (this is Circle ci && ci.Radius + offsetDist > 0)
            {
                c.Add(new Circle(ci.Center, ci.Normal, ci.Radius + offsetDist) { Layer = Layer });
            }
            return c;
        }

        internal static Vector3d RightOf(Point3d a, Point3d b)
        {
            var d = new Vector3d(b.X - a.X, b.Y - a.Y, 0);
            return d.Length == 0 ? new Vector3d(0, 0, 0) : new Vector3d(d.Y, -d.X, 0) / d.Length;
        }
    }

    public partial class DBObjectCollection
    {
        public void RemoveAt(int index) => items.RemoveAt(index);
    }

    /// <summary>A lightweight polyline: 2D vertices at one elevation, joined by straight segments.</summary>
    public partial class Polyline : Curve
    {
        private List<Point2d> vertices = new List<Point2d>();
        public double Elevation { get; set; }
        public bool Closed { get; set; }
        public int NumberOfVertices => vertices.Count;
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) => vertices.Insert(index, pt);
        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].X, vertices[index].Y, Elevation);
        private List<Point3d> Points => Enumerable.Range(0, vertices.Count).Select(GetPoint3dAt).Concat(Closed && vertices.Count > 1 ? new[] { GetPoint3dAt(0) } : new Point3d[0]).ToList();
        public override Point3d StartPoint { get => vertices.Count > 0 ? GetPoint3dAt(0) : Point3d.Origin; set { } }
        public override Point3d EndPoint { get { var p = Points; return p.Count > 0 ? p[p.Count - 1] : Point3d.Origin; } set { } }
        public override double Length { get { var p = Points; double s = 0; for (int i = 1; i < p.Count; i++) s += p[i - 1].DistanceTo(p[i]); return s; } }
        public override Point3d GetPointAtDist(double distance)
        {
            var p = Points;
            for (int i = 1; i < p.Count; i++)
            {
                double seg = p[i - 1].DistanceTo(p[i]);
                if (distance <= seg || i == p.Count - 1) return seg == 0 ? p[i - 1] : p[i - 1] + p[i - 1].GetVectorTo(p[i]) * (Math.Min(distance, seg) / seg);
                distance -= seg;
            }
            return StartPoint;
        }
        internal override Point3d Anchor => StartPoint;
        public override Extents3d GeometricExtents { get { var p = Points; var e = new Extents3d(p[0], p[0]); foreach (var q in p) e.AddPoint(q); return e; } }
        internal override void CloneContents() { base.CloneContents(); vertices = new List<Point2d>(vertices); }
        public override void TransformBy(Matrix3d m)
        {
            vertices = vertices.Select(v => { var q = new Point3d(v.X, v.Y, Elevation).TransformBy(m); return new Point2d(q.X, q.Y); }).ToList();
            if (vertices.Count > 0) Elevation = new Point3d(0, 0, Elevation).TransformBy(m).Z;
        }
        /// <summary>Each segment moved to its side by the distance; neighbouring segments meet where their offset lines cross.</summary>
        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var p = Points;
            var result = new Polyline { Elevation = Elevation, Layer = Layer };
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector3d before = i > 0 ? RightOf(p[i - 1], p[i]) : RightOf(p[i], p[Math.Min(i + 1, p.Count - 1)]);
                Vector3d after = i < p.Count - 1 ? RightOf(p[i], p[i + 1]) : before;
                Vector3d miter = before + after;
                double cos = miter.Length / 2;
                Vector3d shift = miter.Length == 0 ? before * offsetDist : miter / miter.Length * (offsetDist / Math.Max(cos, 1e-9));
                result.AddVertexAt(i, new Point2d(vertices[i].X + shift.X, vertices[i].Y + shift.Y), 0, 0, 0);
            }
            result.Closed = Closed;
            return new DBObjectCollection { result };
        }
    }

    /// <summary>A vertex of a 2D polyline.</summary>
    public partial class Vertex2d : Entity
    {
        public Point3d Position { get; set; }
        public Vertex2d() { }
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent) { Position = position; }
        internal override Point3d Anchor => Position;
    }

    /// <summary>A vertex of a 3D polyline.</summary>
    public partial class PolylineVertex3d : Entity
    {
        public Point3d Position { get; set; }
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { Position = position; }
        internal override Point3d Anchor => Position;
    }

    /// <summary>A polyline whose vertices are objects of their own; enumerating it gives their ids.</summary>
    public abstract partial class VertexPolyline : Curve, IEnumerable<ObjectId>
    {
        internal List<ObjectId> vertexIds = new List<ObjectId>();
        internal List<Point3d> VertexPoints => vertexIds.Select(id => Database.Lookup(id.Handle.Value)).Select(v => v is Vertex2d a ? a.Position : ((PolylineVertex3d)v).Position).ToList();
        protected ObjectId Append(Entity vertex)
        {
            Database.AddObject(vertex);
            vertex.OwnerId = ObjectId;
            vertexIds.Add(vertex.ObjectId);
            return vertex.ObjectId;
        }
        internal override void CloneContents() { base.CloneContents(); vertexIds = new List<ObjectId>(vertexIds); }
        public override Point3d StartPoint { get => vertexIds.Count > 0 ? VertexPoints[0] : Point3d.Origin; set { } }
        public override Point3d EndPoint { get => vertexIds.Count > 0 ? VertexPoints[vertexIds.Count - 1] : Point3d.Origin; set { } }
        public override double Length { get { var p = VertexPoints; double s = 0; for (int i = 1; i < p.Count; i++) s += p[i - 1].DistanceTo(p[i]); return s; } }
        internal override Point3d Anchor => StartPoint;
        public IEnumerator<ObjectId> GetEnumerator() => vertexIds.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Polyline2d : VertexPolyline
    {
        public ObjectId AppendVertex(Vertex2d vertex) => Append(vertex);
    }

    public partial class Polyline3d : VertexPolyline
    {
        public ObjectId AppendVertex(PolylineVertex3d vertex) => Append(vertex);
    }
}
