using System.Collections.Generic;

namespace Hangers
{
	/// <summary>Sets entries of a BlockDataReader's whole-number table (saved with SaveIntValues).</summary>
	public static partial class IntVALRELIO_Settings_Utils
	{
		/// <summary>Makes sure the table has the key (0 when it had none).</summary>
		public static void checkSetting(Dictionary<string, int> table, string key)
		{
			if (!table.ContainsKey(key)) table[key] = 0;
		}

		public static void writeKeyValueInt(Dictionary<string, int> table, string key, int value) => table[key] = value;
	}
}
