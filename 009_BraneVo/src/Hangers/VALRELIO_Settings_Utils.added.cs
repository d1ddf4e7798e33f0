using System.Collections.Generic;

namespace Hangers
{
	/// <summary>Sets entries of a BlockDataReader's value tables (saved with the reader's Save calls).</summary>
	public static partial class VALRELIO_Settings_Utils
	{
		public static void writeKeyValueString(Dictionary<string, string> table, string key, string value) => table[key] = value;

		public static void writeKeyValueList(Dictionary<string, List<string>> table, string key, List<string> values) => table[key] = values;
	}
}
