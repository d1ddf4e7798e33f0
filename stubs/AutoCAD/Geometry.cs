// Stand-in for Autodesk.AutoCAD.Geometry: points, vectors, matrices and scales with real math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Tolerance
    {
        public static Tolerance Global { get; } = new Tolerance(1e-10, 1e-10);
        public double EqualPoint { get; }
        public double EqualVector { get; }
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
    }

    public partial struct Point3d : IEquatable<Point3d>
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public void Set(double x, double y, double z) => this = new Point3d(x, y, z);
        public static Point3d Origin => new Point3d(0, 0, 0);
        public Vector3d GetVectorTo(Point3d p) => new Vector3d(p.X - X, p.Y - Y, p.Z - Z);
        public double DistanceTo(Point3d p) => GetVectorTo(p).Length;
        public Point3d Add(Vector3d v) => this + v;
        public Point3d TransformBy(Matrix3d m) => m.Apply(this);
        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => b.GetVectorTo(a);
        public static bool operator ==(Point3d a, Point3d b) => a.Equals(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.Equals(b);
        public bool Equals(Point3d p) => X == p.X && Y == p.Y && Z == p.Z;
        public override bool Equals(object o) => o is Point3d p && Equals(p);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    public partial struct Point2d
    {
        public double X { get; }
        public double Y { get; }
        public Point2d(double x, double y) { X = x; Y = y; }
        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public partial struct Vector3d
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public Vector3d GetNormal() => Length == 0 ? this : this / Length;
        public Vector3d Negate() => new Vector3d(-X, -Y, -Z);
        public Vector3d GetPerpendicularVector() => Math.Abs(X) < Math.Abs(Z) ? CrossProduct(XAxis).GetNormal() : CrossProduct(ZAxis).GetNormal();
        public bool IsEqualTo(Vector3d v) => (this - v).Length <= Tolerance.Global.EqualVector;
        public bool IsParallelTo(Vector3d v) => CrossProduct(v).Length <= Tolerance.Global.EqualVector * Math.Max(1, Length * v.Length);
        public Vector3d TransformBy(Matrix3d m) => m.Apply(new Point3d(X, Y, Z)) - m.Apply(Point3d.Origin);
        public static Vector3d operator *(Vector3d v, double d) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator *(double d, Vector3d v) => v * d;
        public static Vector3d operator /(Vector3d v, double d) => new Vector3d(v.X / d, v.Y / d, v.Z / d);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => a.Negate();
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    public partial struct Vector2d
    {
        public double X { get; }
        public double Y { get; }
        public Vector2d(double x, double y) { X = x; Y = y; }
        public Vector2d Negate() => new Vector2d(-X, -Y);
        public Vector2d GetPerpendicularVector() => new Vector2d(-Y, X);
        public bool IsEqualTo(Vector2d v, Tolerance t) => Math.Abs(X - v.X) <= t.EqualVector && Math.Abs(Y - v.Y) <= t.EqualVector;
    }

    /// <summary>4x4 affine matrix, row-major.</summary>
    public partial struct Matrix3d : IEquatable<Matrix3d>
    {
        private readonly double[] m;
        private Matrix3d(double[] v) { m = v; }
        private double[] M => m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        public static Matrix3d Scaling(double s, Point3d c) => new Matrix3d(new double[] { s, 0, 0, c.X * (1 - s), 0, s, 0, c.Y * (1 - s), 0, 0, s, c.Z * (1 - s), 0, 0, 0, 1 });
        public static Matrix3d Rotation(double a, Vector3d axis, Point3d c)
        {
            Vector3d u = axis.GetNormal(); double cs = Math.Cos(a), sn = Math.Sin(a), t = 1 - cs;
            var r = new double[] {
                t*u.X*u.X+cs, t*u.X*u.Y-sn*u.Z, t*u.X*u.Z+sn*u.Y, 0,
                t*u.X*u.Y+sn*u.Z, t*u.Y*u.Y+cs, t*u.Y*u.Z-sn*u.X, 0,
                t*u.X*u.Z-sn*u.Y, t*u.Y*u.Z+sn*u.X, t*u.Z*u.Z+cs, 0, 0, 0, 0, 1 };
            var rot = new Matrix3d(r);
            return Displacement(c - Point3d.Origin) * rot * Displacement(Point3d.Origin - c);
        }
        public double this[int row, int col] => M[row * 4 + col];
        internal Point3d Apply(Point3d p)
        {
            double[] a = M;
            return new Point3d(a[0] * p.X + a[1] * p.Y + a[2] * p.Z + a[3], a[4] * p.X + a[5] * p.Y + a[6] * p.Z + a[7], a[8] * p.X + a[9] * p.Y + a[10] * p.Z + a[11]);
        }
        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var r = new double[16]; double[] x = a.M, y = b.M;
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return new Matrix3d(r);
        }
        /// <summary>Inverse of an affine matrix (3x3 part inverted, translation carried).</summary>
        public Matrix3d Inverse()
        {
            double[] a = M;
            double det = a[0] * (a[5] * a[10] - a[6] * a[9]) - a[1] * (a[4] * a[10] - a[6] * a[8]) + a[2] * (a[4] * a[9] - a[5] * a[8]);
            var i = new double[16];
            i[0] = (a[5] * a[10] - a[6] * a[9]) / det; i[1] = (a[2] * a[9] - a[1] * a[10]) / det; i[2] = (a[1] * a[6] - a[2] * a[5]) / det;
            i[4] = (a[6] * a[8] - a[4] * a[10]) / det; i[5] = (a[0] * a[10] - a[2] * a[8]) / det; i[6] = (a[2] * a[4] - a[0] * a[6]) / det;
            i[8] = (a[4] * a[9] - a[5] * a[8]) / det; i[9] = (a[1] * a[8] - a[0] * a[9]) / det; i[10] = (a[0] * a[5] - a[1] * a[4]) / det;
            i[3] = -(i[0] * a[3] + i[1] * a[7] + i[2] * a[11]); i[7] = -(i[4] * a[3] + i[5] * a[7] + i[6] * a[11]); i[11] = -(i[8] * a[3] + i[9] * a[7] + i[10] * a[11]);
            i[15] = 1;
            return new Matrix3d(i);
        }
        public bool Equals(Matrix3d o) { for (int k = 0; k < 16; k++) if (M[k] != o.M[k]) return false; return true; }
        public override bool Equals(object o) => o is Matrix3d x && Equals(x);
        public override int GetHashCode() => M[3].GetHashCode() ^ M[7].GetHashCode();
        public static bool operator ==(Matrix3d a, Matrix3d b) => a.Equals(b);
        public static bool operator !=(Matrix3d a, Matrix3d b) => !a.Equals(b);
    }

    public partial struct Scale3d
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public Scale3d(double s) : this(s, s, s) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    public partial class Point3dCollection : IEnumerable<Point3d>
    {
        private readonly List<Point3d> items = new List<Point3d>();
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] pts) { items.AddRange(pts); }
        public int Add(Point3d p) { items.Add(p); return items.Count - 1; }
        public void Clear() => items.Clear();
        public int Count => items.Count;
        public Point3d this[int i] { get => items[i]; set => items[i] = value; }
        public IEnumerator<Point3d> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Vector2d
    {
        public double Length => Math.Sqrt(X * X + Y * Y);
        public Vector2d GetNormal() => Length == 0 ? this : new Vector2d(X / Length, Y / Length);
        /// <summary>The angle from the X axis, 0 to 2 pi.</summary>
        public double Angle { get { double a = Math.Atan2(Y, X); return a < 0 ? a + 2 * Math.PI : a; } }
    }

    public partial struct Point2d
    {
        public Point2d TransformBy(Matrix2d m) => m.Apply(this);
    }

    /// <summary>2D affine matrix [a b tx; c d ty].</summary>
    public partial struct Matrix2d
    {
        private readonly double a, b, c, d, tx, ty;
        private Matrix2d(double a, double b, double c, double d, double tx, double ty) { this.a = a; this.b = b; this.c = c; this.d = d; this.tx = tx; this.ty = ty; }
        public static Matrix2d Identity => new Matrix2d(1, 0, 0, 1, 0, 0);
        internal Point2d Apply(Point2d p) => new Point2d(a * p.X + b * p.Y + tx, c * p.X + d * p.Y + ty);
        /// <summary>Maps the "from" frame (origin and axes) onto the "to" frame.</summary>
        public static Matrix2d AlignCoordinateSystem(Point2d fromOrigin, Vector2d fromXAxis, Vector2d fromYAxis, Point2d toOrigin, Vector2d toXAxis, Vector2d toYAxis)
        {
            // from-frame to local: inverse of [fx fy]; local to to-frame: [tx ty].
            double det = fromXAxis.X * fromYAxis.Y - fromYAxis.X * fromXAxis.Y;
            double i00 = fromYAxis.Y / det, i01 = -fromYAxis.X / det, i10 = -fromXAxis.Y / det, i11 = fromXAxis.X / det;
            double m00 = toXAxis.X * i00 + toYAxis.X * i10, m01 = toXAxis.X * i01 + toYAxis.X * i11;
            double m10 = toXAxis.Y * i00 + toYAxis.Y * i10, m11 = toXAxis.Y * i01 + toYAxis.Y * i11;
            return new Matrix2d(m00, m01, m10, m11, toOrigin.X - (m00 * fromOrigin.X + m01 * fromOrigin.Y), toOrigin.Y - (m10 * fromOrigin.X + m11 * fromOrigin.Y));
        }
        public Matrix2d Inverse()
        {
            double det = a * d - b * c;
            double ia = d / det, ib = -b / det, ic = -c / det, id = a / det;
            return new Matrix2d(ia, ib, ic, id, -(ia * tx + ib * ty), -(ic * tx + id * ty));
        }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A plane through a point with a normal (or spanned by two vectors).</summary>
    public partial class Plane
    {
        public Point3d PointOnPlane { get; }
        public Vector3d Normal { get; }
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis) { }
        public Plane(Point3d origin, Vector3d normal) { PointOnPlane = origin; Normal = normal.GetNormal(); }
        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis) : this(origin, uAxis.CrossProduct(vAxis)) { }
        public double DistanceTo(Point3d p) => Math.Abs(PointOnPlane.GetVectorTo(p).DotProduct(Normal));
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point2d
    {
        public double GetDistanceTo(Point2d p) => Math.Sqrt((p.X - X) * (p.X - X) + (p.Y - Y) * (p.Y - Y));
        public Vector2d GetVectorTo(Point2d p) => new Vector2d(p.X - X, p.Y - Y);
    }
}
