using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Controller
{
	public static class GeoConvert
	{
		/// <summary>The point that stands for "no point" (far outside any drawing).</summary>
		public static Point3d GetErrorPoint3d() => new Point3d(-99999999.0, -99999999.0, -99999999.0);
	}
}
