// Stand-in for Autodesk.AutoCAD.Geometry.LineSegment3d: the straight segment between two points.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class LineSegment3d
    {
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
        public LineSegment3d(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public double Length => StartPoint.DistanceTo(EndPoint);
        public Point3d MidPoint => new Point3d((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2, (StartPoint.Z + EndPoint.Z) / 2);
    }
}
