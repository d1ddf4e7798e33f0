namespace DRADATOR.Model
{
	public partial class LocationPoint
	{
		/// <summary>The scale the point's marker block is inserted at.</summary>
		public double pt_scaleFactor = 1;
	}
}
