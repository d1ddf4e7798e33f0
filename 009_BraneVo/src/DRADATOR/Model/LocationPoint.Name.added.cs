namespace DRADATOR.Model
{
	public partial class LocationPoint
	{
		private string name;

		/// <summary>The text a curve point's marker is numbered with: its point string, unless a name was given (e.g. a Revit id).</summary>
		public string Name
		{
			get => name ?? PointString;
			set => name = value;
		}
	}
}
