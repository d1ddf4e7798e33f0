using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Support
{
    /// <summary>
    /// Solves the plan transform that takes two model points onto two surveyed points.
    /// </summary>
    public static partial class PointMatcher
    {
        /// <summary>
        /// points: first surveyed, second surveyed, first model, second model. The transform turns about Z
        /// by rotation (degrees) and moves the first model point onto the first surveyed one. False when a
        /// pair of points coincides in plan.
        /// </summary>
        public static bool MatchUpTwoPoints(List<Point3D> points, ref Matrix3D transform, ref double rotation)
        {
            Vector3D surveyed = points[1] - points[0], model = points[3] - points[2];
            if (Math.Abs(surveyed.X) + Math.Abs(surveyed.Y) < 1e-9 || Math.Abs(model.X) + Math.Abs(model.Y) < 1e-9)
                return false;
            rotation = (Math.Atan2(surveyed.Y, surveyed.X) - Math.Atan2(model.Y, model.X)) * 180.0 / Math.PI;
            var m = Matrix3D.Identity;
            m.Rotate(new Quaternion(new Vector3D(0, 0, 1), rotation));
            Point3D turned = m.Transform(points[2]);
            m.Translate(points[0] - turned);
            transform = m;
            return true;
        }
    }
}
