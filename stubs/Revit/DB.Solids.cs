// Stand-in for the Revit API solid geometry (Autodesk.Revit.DB.GeometryElement, Solid, Face/PlanarFace/
// RuledFace, Edge, EdgeArray/EdgeArrayArray, FaceArray): an extrusion's prism built from its plan profile,
// with plain vector math.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;
        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement geometry;
        internal GeometryInstance(GeometryElement g) { geometry = g; }
        public GeometryElement GetInstanceGeometry() => geometry;
    }

    public partial class Edge
    {
        private readonly XYZ p0, p1;
        internal Edge(XYZ a, XYZ b, Reference r) { p0 = a; p1 = b; Reference = r; }
        public Reference Reference { get; }
        public double ApproximateLength => p0.DistanceTo(p1);
        /// <summary>The point at the normalized parameter (0 = start, 1 = end).</summary>
        public XYZ Evaluate(double t) => p0 + (p1 - p0) * t;
    }

    public partial class EdgeArray : IEnumerable<Edge>
    {
        private readonly List<Edge> edges;
        internal EdgeArray(List<Edge> edges) { this.edges = edges; }
        public int Size => edges.Count;
        public Edge get_Item(int i) => edges[i];
        [System.Runtime.CompilerServices.IndexerName("At")]
        public Edge this[int i] => edges[i];
        public IEnumerator<Edge> GetEnumerator() => edges.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class EdgeArrayArray : IEnumerable<EdgeArray>
    {
        private readonly List<EdgeArray> loops;
        internal EdgeArrayArray(List<EdgeArray> loops) { this.loops = loops; }
        public int Size => loops.Count;
        public EdgeArray get_Item(int i) => loops[i];
        [System.Runtime.CompilerServices.IndexerName("At")]
        public EdgeArray this[int i] => loops[i];
        public IEnumerator<EdgeArray> GetEnumerator() => loops.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class Face
    {
        protected Face(List<XYZ> loop, Reference r)
        {
            Loop = loop;
            EdgeLoops = new EdgeArrayArray(new List<EdgeArray> { new EdgeArray(loop.Select((p, i) => new Edge(p, loop[(i + 1) % loop.Count], r)).ToList()) });
        }
        internal List<XYZ> Loop { get; }
        public EdgeArrayArray EdgeLoops { get; }
        /// <summary>The normal of the face's (planar) boundary loop, by Newell's method.</summary>
        public XYZ ComputeNormal(UV point)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < Loop.Count; i++)
            {
                XYZ a = Loop[i], b = Loop[(i + 1) % Loop.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new XYZ(x, y, z).Normalize();
        }
    }

    public partial class PlanarFace : Face
    {
        internal PlanarFace(List<XYZ> loop, Reference r) : base(loop, r) { }
        public XYZ FaceNormal => ComputeNormal(new UV(0, 0));
        public XYZ Origin => Loop[0];
    }

    public partial class RuledFace : Face
    {
        internal RuledFace(List<XYZ> loop, Reference r) : base(loop, r) { }
    }

    public partial class FaceArray : IEnumerable<Face>
    {
        private readonly List<Face> faces;
        internal FaceArray(List<Face> faces) { this.faces = faces; }
        public int Size => faces.Count;
        public Face this[int i] => faces[i];
        public IEnumerator<Face> GetEnumerator() => faces.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Solid : GeometryObject
    {
        internal Solid(List<Face> faces) { Faces = new FaceArray(faces); }
        public FaceArray Faces { get; }
    }

    public partial class Element
    {
        public virtual GeometryElement get_Geometry(Options options) => null;
    }

    public partial class Extrusion
    {
        /// <summary>The plan profile (counter-clockwise) and the heights of its bottom and top (model building).</summary>
        public List<UV> Profile { get; } = new List<UV>();
        public double StartOffset { get; set; }
        public double EndOffset { get; set; }

        /// <summary>The prism: bottom and top faces (normals down and up) and one side face per profile edge.</summary>
        public override GeometryElement get_Geometry(Options options)
        {
            var r = new Reference(this);
            List<XYZ> bottom = Profile.Select(p => new XYZ(p.U, p.V, StartOffset)).ToList();
            List<XYZ> top = Profile.Select(p => new XYZ(p.U, p.V, EndOffset)).ToList();
            var faces = new List<Face> { new PlanarFace(Enumerable.Reverse(bottom).ToList(), r), new PlanarFace(top, r) };
            for (int i = 0; i < Profile.Count; i++)
            {
                int j = (i + 1) % Profile.Count;
                faces.Add(new PlanarFace(new List<XYZ> { bottom[i], bottom[j], top[j], top[i] }, r));
            }
            return new GeometryElement(new GeometryObject[] { new Solid(faces) });
        }
    }
}
