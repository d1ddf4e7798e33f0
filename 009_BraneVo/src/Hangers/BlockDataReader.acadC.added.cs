using System.Collections.Generic;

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
