namespace DRADATOR.Model
{
	public partial class BuildingControlPoint
	{
		/// <summary>The key (and layer) the control points are placed under.</summary>
		public string PlacementKey = "";

		/// <summary>The building level the point belongs to.</summary>
		public string Level = "";
	}
}

namespace DRADATOR.Model
{
	public partial class BuildingControlPoint
	{
		/// <summary>A site distance in drawing units (site and drawing share their unit).</summary>
		public double getDist(double distance) => Hangers.BlockInserter.ScaleValue(distance);
	}
}
