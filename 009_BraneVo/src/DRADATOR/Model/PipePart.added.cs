namespace DRADATOR.Model
{
	public partial class PipePart
	{
		/// <summary>Set on a part that runs on in line with the next part of its run.</summary>
		public bool IsCombined_;
	}
}
