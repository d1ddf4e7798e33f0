// Stand-in for Autodesk.AutoCAD.Geometry.Matrix3d.AlignCoordinateSystem: the transform taking one
// coordinate system (origin and orthonormal axes) onto another.
namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Matrix3d
    {
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
            Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            // to * inverse(from); the inverse of an orthonormal frame is its transpose.
            var to = new Matrix3d(new double[] { toXAxis.X, toYAxis.X, toZAxis.X, toOrigin.X, toXAxis.Y, toYAxis.Y, toZAxis.Y, toOrigin.Y, toXAxis.Z, toYAxis.Z, toZAxis.Z, toOrigin.Z, 0, 0, 0, 1 });
            var rot = new Matrix3d(new double[] { fromXAxis.X, fromXAxis.Y, fromXAxis.Z, 0, fromYAxis.X, fromYAxis.Y, fromYAxis.Z, 0, fromZAxis.X, fromZAxis.Y, fromZAxis.Z, 0, 0, 0, 0, 1 });
            return to * rot * Displacement(Point3d.Origin - fromOrigin);
        }
    }
}
