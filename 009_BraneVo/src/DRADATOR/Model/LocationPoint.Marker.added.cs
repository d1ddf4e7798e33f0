using System.Globalization;

namespace DRADATOR.Model
{
	/// <summary>The values the block-marking command gives a location point's marker.</summary>
	public partial class LocationPoint
	{
		/// <summary>The linetype the marker's layer is drawn with; empty keeps the layer's own.</summary>
		public string Linetype = "";

		/// <summary>The marker's rotation.</summary>
		public double RotValue;

		/// <summary>The elevation as text.</summary>
		public string ElevationText => Elevation.ToString(CultureInfo.InvariantCulture);
	}
}
