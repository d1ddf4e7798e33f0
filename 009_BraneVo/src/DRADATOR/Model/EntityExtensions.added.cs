using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GTP_FireSprinkler.DRADATOR
{
	public static class EntityExtensions
	{
		public static bool IsNull(this object value) => value == null;

		/// <summary>Adds the corners of the entity's extents: the lower corner, then the upper one when it differs.</summary>
		public static void GeomExtents(this Entity ent, Point3dCollection points)
		{
			Extents3d e = ent.GeometricExtents;
			points.Add(e.MinPoint);
			if (!e.MaxPoint.IsEqualTo(e.MinPoint)) points.Add(e.MaxPoint);
		}
	}
}
