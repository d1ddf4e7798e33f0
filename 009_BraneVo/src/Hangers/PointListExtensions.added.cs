using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>Orders points by elevation.</summary>
	public static class PointListExtensions
	{
		/// <summary>The points from the lowest to the highest.</summary>
		public static List<Point3d> SortByElevations(this List<Point3d> points) => points.OrderBy(p => p.Z).ToList();
	}
}
