namespace DRADATOR.Model
{
	public partial class ImportJig
	{
		/// <summary>Builds the markers of the imported points (LocPts against CtrlPts), the drag following marker "first".</summary>
		public void PointsFromExcel(int first)
		{
			LocPtIdx = first;
			BasePtIdx = first;
			createLocationPoints();
		}
	}
}
