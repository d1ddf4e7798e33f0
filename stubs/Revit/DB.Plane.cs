// Stand-in for the Revit API plane (Autodesk.Revit.DB.Plane): a normal and an origin.
namespace Autodesk.Revit.DB
{
    public partial class Plane : GeometryObject
    {
        public XYZ Normal { get; private set; }
        public XYZ Origin { get; private set; }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane { Normal = normal.Normalize(), Origin = origin };
        /// <summary>The signed distance of p from the plane, along its normal.</summary>
        public double SignedDistanceTo(XYZ p) => Normal.DotProduct(p - Origin);
    }
}
