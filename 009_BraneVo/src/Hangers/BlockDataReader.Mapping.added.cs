using System.Collections.Generic;
using System.Linq;

namespace Hangers
{
	/// <summary>The store as the mapping dialog keeps its pairs: one list per key, drawing name then mapped name.</summary>
	public sealed partial class BlockDataReader
	{
		public AutoMapItemCollection ReadPairs(string key)
		{
			var pairs = new AutoMapItemCollection();
			List<string> names = ReadList(key);
			for (int i = 0; i + 1 < names.Count; i += 2)
			{
				pairs.Add(new KeyValuePair<string, string>(names[i], names[i + 1]));
			}
			return pairs;
		}

		public void WritePairs(string key, AutoMapItemCollection pairs) =>
			WriteLists(new Dictionary<string, List<string>> { { key, pairs.SelectMany(p => new[] { p.Key, p.Value }).ToList() } });
	}
}
