using Autodesk.Revit.DB;

namespace RevitGeometryHelpers
{
    /// <summary>Plane tests of the point tagging.</summary>
    public static class Utilities
    {
        /// <summary>Whether the point lies in the plane.</summary>
        public static bool AreSameLine(Plane plane, XYZ point) => System.Math.Abs(plane.SignedDistanceTo(point)) < 1e-9;
    }
}
