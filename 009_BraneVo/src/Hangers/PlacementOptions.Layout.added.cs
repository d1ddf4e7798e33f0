namespace Hangers
{
	public sealed partial class PlacementOptions
	{
		/// <summary>The largest gap between parts that still joins them (0: not set).</summary>
		public double MaximumGap { get; set; }

		/// <summary>Points per inch, 144 by default (as ObjectData.cs sets it).</summary>
		public double PointsPerInch { get; set; } = 144d;
	}
}
