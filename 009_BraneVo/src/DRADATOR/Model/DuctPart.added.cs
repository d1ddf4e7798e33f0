namespace DRADATOR.Model
{
	public partial class DuctPart
	{
		/// <summary>Swaps the part's angle (theta) and radius (rho) values; its ends stay.</summary>
		public static void SwitchThetaAndRho(DuctPart part)
		{
			double theta = part.Angle;
			part.Angle = part.Radius;
			part.Radius = theta;
		}
	}
}
