using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Model
{
	/// <summary>The position under the names the point-copy jig uses.</summary>
	public partial class LocationPoint
	{
		public Point3d LocationCtr { get => Location; set => Location = value; }
		public double LocationX => Location.X;
		public double LocationY => Location.Y;
		public double LocationZ => Location.Z;
	}
}
