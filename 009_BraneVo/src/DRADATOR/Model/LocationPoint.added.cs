using System.Globalization;

namespace DRADATOR.Model
{
	/// <summary>The values a placed location point carries into its marker block.</summary>
	public partial class LocationPoint
	{
		/// <summary>The marker block, and the layer the markers are placed on.</summary>
		public string LocationPointName => "LocationPoint";

		/// <summary>The length entered with the point (a hanger's rod length).</summary>
		public double LocationLength;

		/// <summary>The description written into the marker.</summary>
		public string GetWallSizeSummary() => PointDesc ?? "";

		/// <summary>The system the point serves, as text.</summary>
		public string GetServiceType() => Type ?? "";

		/// <summary>The size of the part at the point: its diameter, or width x height.</summary>
		public string GetWallSize() =>
			Diameter > 0 ? Diameter.ToString(CultureInfo.InvariantCulture)
			: Width > 0 || Height > 0 ? Width.ToString(CultureInfo.InvariantCulture) + "x" + Height.ToString(CultureInfo.InvariantCulture) : "";

		/// <summary>The point's role in its scheme.</summary>
		public string GetRefScheme() => Role ?? "";
	}
}
