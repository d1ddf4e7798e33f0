// Stand-in for the Revit API the face points command uses: triangle meshes (Mesh, MeshTriangle; a
// topography surface's geometry is its mesh), a planar face's triangulation and inside test, an edge's
// tessellation, and ReferenceIntersector, which finds where a ray meets the document's meshes and faces
// (plain ray/triangle math).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class MeshTriangle
    {
        private readonly XYZ[] vertices;
        public MeshTriangle(XYZ a, XYZ b, XYZ c) { vertices = new[] { a, b, c }; }
        public XYZ get_Vertex(int i) => vertices[i];
    }

    public partial class Mesh : GeometryObject
    {
        private readonly List<MeshTriangle> triangles;
        public Mesh(IEnumerable<MeshTriangle> triangles) { this.triangles = triangles.ToList(); }
        public int NumTriangles => triangles.Count;
        public MeshTriangle get_Triangle(int i) => triangles[i];
    }

    public abstract partial class Face
    {
        /// <summary>The (convex, planar) boundary loop as a fan of triangles from its first corner.</summary>
        public Mesh Triangulate() => new Mesh(Enumerable.Range(1, Loop.Count - 2).Select(i => new MeshTriangle(Loop[0], Loop[i], Loop[i + 1])));
        /// <summary>Whether the UV point lies inside the boundary loop.</summary>
        public bool IsInside(UV p)
        {
            var uv = Loop.Select(ToUV).ToList();
            bool inside = false;
            for (int i = 0, j = uv.Count - 1; i < uv.Count; j = i++)
                if ((uv[i].V > p.V) != (uv[j].V > p.V) && p.U < (uv[j].U - uv[i].U) * (p.V - uv[i].V) / (uv[j].V - uv[i].V) + uv[i].U)
                    inside = !inside;
            return inside || uv.Any(q => Math.Abs(q.U - p.U) < 1e-9 && Math.Abs(q.V - p.V) < 1e-9);
        }
    }

    public partial class Edge
    {
        public IList<XYZ> Tessellate() => new List<XYZ> { p0, p1 };
    }

    public partial class Solid
    {
        /// <summary>The edges of the faces' loops, each once.</summary>
        public EdgeArray Edges
        {
            get
            {
                var edges = new List<Edge>();
                foreach (Edge e in Faces.SelectMany(f => f.EdgeLoops.SelectMany(l => l)))
                    if (!edges.Any(o => (o.Evaluate(0).IsAlmostEqualTo(e.Evaluate(0)) && o.Evaluate(1).IsAlmostEqualTo(e.Evaluate(1))) || (o.Evaluate(0).IsAlmostEqualTo(e.Evaluate(1)) && o.Evaluate(1).IsAlmostEqualTo(e.Evaluate(0)))))
                        edges.Add(e);
                return new EdgeArray(edges);
            }
        }
    }

    public partial class XYZ
    {
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;
    }

    public partial class ReferenceWithContext
    {
        private readonly Reference reference;
        public ReferenceWithContext(Reference r, double proximity) { reference = r; Proximity = proximity; }
        public double Proximity { get; }
        public Reference GetReference() => reference;
    }

    public partial class ReferenceIntersector
    {
        private readonly View3D view;
        public ReferenceIntersector(View3D view) { this.view = view; }

        /// <summary>Every hit of the ray on the triangles of the document's meshes and faces, nearest first.</summary>
        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var hits = new List<ReferenceWithContext>();
            foreach (Element e in view.Document.AllElements.ToList())
                foreach (GeometryObject g in (IEnumerable<GeometryObject>)e.get_Geometry(new Options()) ?? new GeometryObject[0])
                    foreach (Mesh m in g is Mesh mesh ? new[] { mesh } : g is Solid s ? s.Faces.Select(f => f.Triangulate()) : new Mesh[0])
                        for (int i = 0; i < m.NumTriangles; i++)
                            if (Hit(origin, direction, m.get_Triangle(i), out double t))
                                hits.Add(new ReferenceWithContext(new Reference(e) { GlobalPoint = origin + direction * t }, t));
            return hits.OrderBy(h => h.Proximity).ToList();
        }

        private static bool Hit(XYZ o, XYZ d, MeshTriangle tri, out double t)
        {
            t = 0;
            XYZ a = tri.get_Vertex(0), e1 = tri.get_Vertex(1) - a, e2 = tri.get_Vertex(2) - a, p = d.CrossProduct(e2);
            double det = e1.DotProduct(p);
            if (Math.Abs(det) < 1e-12) return false;
            XYZ s = o - a, q = s.CrossProduct(e1);
            double u = s.DotProduct(p) / det, v = d.DotProduct(q) / det;
            t = e2.DotProduct(q) / det;
            return u >= -1e-9 && v >= -1e-9 && u + v <= 1 + 1e-9 && t >= 0;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class TopographySurface
    {
        /// <summary>The surface's triangles.</summary>
        public Mesh Mesh { get; set; }
        public override GeometryElement get_Geometry(Options options) => new GeometryElement(new GeometryObject[] { Mesh });
    }
}
