using System.Linq;

namespace Hangers
{
	/// <summary>The store as the selection-point command uses it: the counter of points of no system.</summary>
	public sealed partial class BlockDataReader
	{
		public const string PointCountKey = "PointCount";
	}
}

namespace Hangers
{
	/// <summary>The store as the export and numbering commands use it: the filter options of the last
	/// export (a key is present when its option was chosen), the last UCS and the numbering choices.</summary>
	public sealed partial class BlockDataReader
	{
		public const string LastTableExportRange = "LastTableExportRange", LastTableViewRange = "LastTableViewRange",
			LastTableSelRange = "LastTableSelRange", LastTableNameSearchRange = "LastTableNameSearchRange",
			LastTableNameSearchRange2 = "LastTableNameSearchRange2", LastTableMinMaxRange = "LastTableMinMaxRange",
			LastTableNameVsRange = "LastTableNameVsRange", LastUcsKey = "LastUcs";
		public const string NumberStartKey = "NumberStart", NumberCornerKey = "NumberCorner", NumberSystemKey = "NumberSystem";

		/// <summary>The stored filter options of the last export.</summary>
		public System.Collections.Generic.Dictionary<string, string> GetExportItems() =>
			ReadStringValues().Where(kv => kv.Key.StartsWith("LastTable") && kv.Value == "1").ToDictionary(kv => kv.Key, kv => kv.Value);

		/// <summary>Stores the chosen filter options, dropping those no longer chosen.</summary>
		public void SaveExportItems(System.Collections.Generic.IEnumerable<string> chosen)
		{
			ReadStringValues();
			foreach (string k in StringValues.Keys.Where(k => k.StartsWith("LastTable")).ToList()) StringValues[k] = "";
			foreach (string k in chosen) StringValues[k] = "1";
			SaveStringValues();
		}

		public string GetLastUcsName() => System.Convert.ToString(ReadValue(LastUcsKey, System.TypeCode.String).Value);
	}
}
