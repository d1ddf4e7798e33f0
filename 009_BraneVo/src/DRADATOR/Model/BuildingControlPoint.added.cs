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
