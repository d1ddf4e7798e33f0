namespace DRADATOR.Model
{
	public partial class BuildingControlPoint
	{
		/// <summary>How the point was located in the field, and its legend text.</summary>
		public string LocateMethod = "", LegendDescr = "";

		/// <summary>The radius of the point's marker.</summary>
		public double radius;

		public void setRadius(double value) => radius = value;
	}
}

namespace DRADATOR.Model
{
	public partial class BuildingControlPoint
	{
		/// <summary>The utility code the point was shot with (its layer when imported); empty for none.</summary>
		public string UtilityCode = "";

		/// <summary>The marker's rotation in degrees.</summary>
		public double Angle;
	}
}
