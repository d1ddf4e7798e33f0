using System;
using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Model
{
	/// <summary>A location point as the hanger BOM reads it: its text, the hanger type found for it, its position.</summary>
	public partial class LocationPoint
	{
		/// <summary>The point's text: its description.</summary>
		public string lgTxt => PointDesc;

		/// <summary>The hanger type of the point (filled by SetHgrParameters).</summary>
		public JalreTec.DuctHangerItem lgHangerItem = new JalreTec.DuctHangerItem();

		public PlanPoint loc => new PlanPoint(Location);
	}

	/// <summary>A position with the distance measured in plan (x and y only).</summary>
	public struct PlanPoint
	{
		public double x, y, z;

		public PlanPoint(Point3d p)
		{
			x = p.X;
			y = p.Y;
			z = p.Z;
		}

		public double DistFromPointXY(PlanPoint p) => Math.Sqrt((p.x - x) * (p.x - x) + (p.y - y) * (p.y - y));
	}
}
