using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Support
{
    public static partial class PointMatcher
    {
        /// <summary>The same match without the rotation.</summary>
        public static bool MatchUpTwoPoints(List<Point3D> points, ref Matrix3D transform)
        {
            double rotation = 0;
            return MatchUpTwoPoints(points, ref transform, ref rotation);
        }
    }
}
