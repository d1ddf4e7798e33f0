using System.Collections.Generic;

namespace Hangers
{
	/// <summary>Sets an entry of a BlockDataReader's real-number table (saved with SaveDoubleValues).</summary>
	public static partial class UpdateDataXrecord
	{
		public static void UpdateXrecordData(Dictionary<string, double> table, string key, double value) => table[key] = value;
	}
}
