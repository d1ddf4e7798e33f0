using Autodesk.AutoCAD.Geometry;

namespace DRADATORVar.DRADATOR
{
	public static class Point3dEx
	{
		/// <summary>A new, empty point collection.</summary>
		public static Point3dCollection Point3dCol => new Point3dCollection();
	}
}
