using Autodesk.Revit.DB;
using System.Windows.Media.Media3D;

namespace Support
{
    public sealed partial class SiteTransform
    {
        /// <summary>From the project's survey position: rotation by its angle about Z, then the offset.</summary>
        private void Initialize(ProjectLocation location)
        {
            ProjectPosition pp = location.GetProjectPosition(XYZ.Zero);
            origin = new Vector3D(pp.EastWest, pp.NorthSouth, pp.Elevation);
            scale = 1.0;
            matrix = Matrix3D.Identity;
            matrix.Rotate(new Quaternion(new Vector3D(0, 0, 1), pp.Angle * 180.0 / System.Math.PI));
            matrix.Translate(origin);
        }

        /// <summary>From a Revit transform: its basis, origin and scale.</summary>
        private void Initialize(Transform trans)
        {
            XYZ x = trans.BasisX, y = trans.BasisY, z = trans.BasisZ, o = trans.Origin;
            matrix = new Matrix3D(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, o.X, o.Y, o.Z, 1);
            scale = x.GetLength();
            normal = new Vector3D(z.X, z.Y, z.Z);
            origin = new Vector3D(o.X, o.Y, o.Z);
        }
    }
}
