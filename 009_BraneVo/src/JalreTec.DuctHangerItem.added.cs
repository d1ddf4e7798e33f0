namespace JalreTec
{
	/// <summary>One hanger of a bill of materials: its kind, rod and strap sizes and count.</summary>
	public sealed class DuctHangerItem
	{
		public double RodSize;
		public double StrapsSpaceList;
		public int StrapsGaugeList;
		public double I;
		public int NoOfHanger;
		public string Type;
		public string Description;
	}
}
