// Stand-in for Autodesk.AutoCAD.DatabaseServices Ray and Xline: a half-infinite and an infinite
// construction line through a base point along a direction.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Ray : Curve
    {
        public Point3d BasePoint { get; set; }
        public Vector3d UnitDir { get; set; }
        public override Point3d StartPoint { get => BasePoint; set => BasePoint = value; }
        public override Point3d EndPoint { get => BasePoint + UnitDir; set => UnitDir = BasePoint.GetVectorTo(value); }
        internal override Point3d Anchor => BasePoint;
        public override void TransformBy(Matrix3d m) { Point3d tip = (BasePoint + UnitDir).TransformBy(m); BasePoint = BasePoint.TransformBy(m); UnitDir = BasePoint.GetVectorTo(tip); }
    }

    public partial class Xline : Ray
    {
    }
}
