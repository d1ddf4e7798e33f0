using System.Collections.Generic;

namespace HangerTablesLib
{
	/// <summary>
	/// Settings a command changes, held per section (point numbers, system names, lists, ...)
	/// until the drawing's store (Hangers.BlockDataReader) saves that section.
	/// </summary>
	public static class HangerSettings
	{
		private static readonly Dictionary<string, Dictionary<string, object>> pending = new Dictionary<string, Dictionary<string, object>>();

		public static void SetInt(string section, string key, int value) => Put(section, key, value);

		public static void SetString(string section, string key, string value) => Put(section, key, value ?? "");

		public static void StringListSetting(string section, string key, List<string> values) => Put(section, key, new List<string>(values));

		internal static void Put(string section, string key, object value)
		{
			if (!pending.TryGetValue(section, out Dictionary<string, object> values))
			{
				pending[section] = values = new Dictionary<string, object>();
			}
			values[key] = value;
		}

		/// <summary>The section's changed values; the section is empty afterwards.</summary>
		internal static Dictionary<string, object> Take(string section)
		{
			if (pending.TryGetValue(section, out Dictionary<string, object> values))
			{
				pending.Remove(section);
				return values;
			}
			return new Dictionary<string, object>();
		}
	}
}
