// Stand-in for Autodesk.AutoCAD.DatabaseServices dimensions: the text override ("" shows the
// measurement, "<>" stands for it) and the measurement computed from the definition points.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Dimension : Entity
    {
        public string DimensionText { get; set; } = "";
        public Point3d TextPosition { get; set; }
        public abstract double Measurement { get; }
        internal override Point3d Anchor => TextPosition;
    }

    public partial class AlignedDimension : Dimension
    {
        public AlignedDimension() { }
        public AlignedDimension(Point3d xLine1Point, Point3d xLine2Point, Point3d dimLinePoint, string dimensionText, ObjectId dimensionStyle)
        {
            XLine1Point = xLine1Point; XLine2Point = xLine2Point; DimLinePoint = dimLinePoint; DimensionText = dimensionText ?? ""; TextPosition = dimLinePoint;
        }
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d DimLinePoint { get; set; }
        public override double Measurement => XLine1Point.DistanceTo(XLine2Point);
    }

    public partial class RotatedDimension : AlignedDimension
    {
        public RotatedDimension() { }
        public RotatedDimension(double rotation, Point3d xLine1Point, Point3d xLine2Point, Point3d dimLinePoint, string dimensionText, ObjectId dimensionStyle)
            : base(xLine1Point, xLine2Point, dimLinePoint, dimensionText, dimensionStyle) { Rotation = rotation; }
        public double Rotation { get; set; }
        /// <summary>The distance between the extension-line points along the dimension line's direction.</summary>
        public override double Measurement => Math.Abs(XLine1Point.GetVectorTo(XLine2Point).DotProduct(new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0)));
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class ObjectIdCollection
    {
        public void RemoveAt(int index) => ids.RemoveAt(index);
    }
}
