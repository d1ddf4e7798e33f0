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

namespace Hangers
{
	/// <summary>
	/// The store as the mapping commands read it: the name index and six sections of names, the
	/// stored sleeve, wall, pipe, duct and electrical layers and the system names.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public Dictionary<string, int> GetNameIndex() => ReadIntValues();

		public void ReadSection1() => LoadSleeveLayers();
		public void ReadSection2() => LoadWallLayers();
		public void ReadSection3() => LoadPipeLayers();
		public void ReadSection4() => LoadDuctLayers();
		public void ReadSection5() => LoadElecLayers();
		public void ReadSection6() => ReadSystems();

		public List<string> Section1Names => SleeveLayers;
		public List<string> Section2Names => WallLayers;
		public List<string> Section3Names => PipeLayers;
		public List<string> Section4Names => DuctLayers;
		public List<string> Section5Names => ElecLayers;
		public List<string> Section6Names => systemNames;
	}
}
