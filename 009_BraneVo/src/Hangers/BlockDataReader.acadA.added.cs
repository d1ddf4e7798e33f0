namespace Hangers
{
	/// <summary>The store as the selection-point command uses it: the counter of points of no system.</summary>
	public sealed partial class BlockDataReader
	{
		public const string PointCountKey = "PointCount";
	}
}
