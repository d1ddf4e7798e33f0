// Stand-in for Autodesk.AutoCAD.Geometry members the MEP model files call: Vector3d.MultiplyBy,
// LineSegment3d.Direction (and Dispose), LineSegment2d, IntegerCollection, Point3dCollection.RemoveAt.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Vector3d
    {
        public Vector3d MultiplyBy(double factor) => new Vector3d(X * factor, Y * factor, Z * factor);
    }

    public partial class LineSegment3d : IDisposable
    {
        /// <summary>From the start to the end point (not normalised).</summary>
        public Vector3d Direction => EndPoint - StartPoint;
        public void Dispose() { }
    }

    /// <summary>The straight segment between two 2D points.</summary>
    public partial class LineSegment2d : IDisposable
    {
        public Point2d StartPoint { get; }
        public Point2d EndPoint { get; }
        public LineSegment2d(Point2d start, Point2d end) { StartPoint = start; EndPoint = end; }
        public double Length => StartPoint.GetDistanceTo(EndPoint);
        public void Dispose() { }
    }

    public partial class IntegerCollection : IEnumerable<int>
    {
        private readonly List<int> items = new List<int>();
        public int Add(int value) { items.Add(value); return items.Count - 1; }
        public int Count => items.Count;
        public int this[int i] => items[i];
        public IEnumerator<int> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public partial class Point3dCollection
    {
        public void RemoveAt(int index) => items.RemoveAt(index);
    }
}
