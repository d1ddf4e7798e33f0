using Autodesk.AutoCAD.Geometry;
using DRADATOR.Model;

namespace DRADATOR.Controller
{
	public static class ModGeom
	{
		public static double distanceOfPoints2D(Point2d a, Point2d b) => a.GetDistanceTo(b);

		public static double distanceOfPoints(Point3d a, Point3d b) => a.DistanceTo(b);

		/// <summary>Whether the two points coincide (within the global tolerance).</summary>
		public static bool PointIsOnSegment(Point3d a, Point3d b) => a.IsEqualTo(b);

		/// <summary>Whether both ends of the part lie on the line through a section of the run (within
		/// 0.01 drawing units); an empty run takes any part.</summary>
		public static bool IsCollinear(DuctRun run, DuctPart part)
		{
			if (run.DuctSections_.Count == 0) return true;
			foreach (DuctPart section in run.DuctSections_)
			{
				if (OffLine(section, part.StartPoint) < 0.01 && OffLine(section, part.EndPoint) < 0.01) return true;
			}
			return false;
		}

		private static double OffLine(DuctPart section, Point3d p)
		{
			Vector3d dir = section.EndPoint - section.StartPoint;
			Vector3d toP = p - section.StartPoint;
			return dir.Length == 0 ? toP.Length : dir.CrossProduct(toP).Length / dir.Length;
		}
	}
}
