namespace DRADATOR.Model
{
	public partial class DuctPart
	{
		/// <summary>Turns the part round: its start and end swap.</summary>
		public static void SwitchThetaAndRho(DuctPart part) => part.ReverseEndPoints();
	}
}
