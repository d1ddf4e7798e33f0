using System.Collections.Generic;

namespace Hangers
{
	/// <summary>The store as the building-control-point command uses it: next number, placement key, scale, angle and descriptions.</summary>
	public sealed partial class BlockDataReader
	{
		public const string PointNumberKey = "ControlPointNumber", PlacementKeyName = "PlacementKey", ScaleKey = "ControlPointScale",
			AngleKey = "ControlPointAngle", DescriptionListKey = "ControlPointDescriptions";

		private List<string> descriptionList;

		public Dictionary<string, int> IntegerValues => IntValues;
		public Dictionary<string, List<string>> ListValues => LayerLists;

		public Dictionary<string, int> ReadIntegerValues() => ReadIntValues();
		public void SaveIntegerValues() => SaveIntValues();

		/// <summary>The control-point descriptions used in this drawing.</summary>
		public List<string> DescriptionList => descriptionList ?? (descriptionList = ReadList(DescriptionListKey));
	}
}
