// Stand-in for the Revit API geometry types (Autodesk.Revit.DB): XYZ, UV, Transform, Line/Curve,
// BoundingBoxXYZ, Outline, Rectangle. Plain vector math on doubles (feet).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public XYZ Add(XYZ o) => new XYZ(X + o.X, Y + o.Y, Z + o.Z);
        public XYZ Subtract(XYZ o) => new XYZ(X - o.X, Y - o.Y, Z - o.Z);
        public XYZ Multiply(double d) => new XYZ(X * d, Y * d, Z * d);
        public XYZ Divide(double d) => new XYZ(X / d, Y / d, Z / d);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Normalize() { var l = GetLength(); return l == 0 ? Zero : Divide(l); }
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double DistanceTo(XYZ o) => Subtract(o).GetLength();
        public double AngleTo(XYZ o) => Math.Acos(Math.Max(-1, Math.Min(1, Normalize().DotProduct(o.Normalize()))));
        public bool IsAlmostEqualTo(XYZ o) => DistanceTo(o) < 1e-9;
        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(double d, XYZ a) => a.Multiply(d);
        public static XYZ operator *(XYZ a, double d) => a.Multiply(d);
        public static XYZ operator /(XYZ a, double d) => a.Divide(d);
        public override string ToString() => $"({X:0.###}, {Y:0.###}, {Z:0.###})";
    }

    public partial class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public static UV Zero => new UV(0, 0);
    }

    public partial class Transform
    {
        public static Transform Identity => new Transform { Origin = XYZ.Zero, BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ };
        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public static Transform CreateTranslation(XYZ v) { var t = Identity; t.Origin = v; return t; }
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        /// <summary>Inverse of an orthonormal transform (the transpose of the basis).</summary>
        public Transform Inverse
        {
            get
            {
                var t = new Transform
                {
                    BasisX = new XYZ(BasisX.X, BasisY.X, BasisZ.X),
                    BasisY = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y),
                    BasisZ = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z),
                    Origin = XYZ.Zero
                };
                t.Origin = t.OfVector(Origin).Negate();
                return t;
            }
        }
    }

    public abstract partial class GeometryObject { }
    public partial class Edge : GeometryObject { }
    public abstract partial class Face : GeometryObject { }

    public abstract partial class Curve : GeometryObject
    {
        protected XYZ p0, p1;
        public XYZ GetEndPoint(int i) => i == 0 ? p0 : p1;
        public double Length => p0.DistanceTo(p1);
        public bool IsBound => true;
    }

    public partial class Line : Curve
    {
        /// <summary>A line between two points; as in Revit, points closer than its short-curve tolerance are refused.</summary>
        public static Line CreateBound(XYZ a, XYZ b) =>
            a.DistanceTo(b) < 1e-6 ? throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.") : new Line { p0 = a, p1 = b };
        public XYZ Direction => (p1 - p0).Normalize();
    }

    public partial class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public partial class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
    }

    public partial class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public abstract partial class Location
    {
        public abstract bool Move(XYZ translation);
    }

    public partial class LocationPoint : Location
    {
        public LocationPoint(XYZ p) { Point = p; }
        public XYZ Point { get; set; }
        public double Rotation { get; set; }
        public override bool Move(XYZ t) { Point = Point + t; return true; }
    }

    public partial class LocationCurve : Location
    {
        public LocationCurve(Curve c) { Curve = c; }
        public Curve Curve { get; set; }
        public override bool Move(XYZ t) { Curve = Line.CreateBound(Curve.GetEndPoint(0) + t, Curve.GetEndPoint(1) + t); return true; }
    }
}
