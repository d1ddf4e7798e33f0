using System.Collections.Generic;

namespace Hangers
{
	/// <summary>
	/// The store as the point-placement commands use it: per-system counters, last layers,
	/// last sizes and the layer and floor name lists.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string DuctCountKey = "DuctCount", PipeCountKey = "PipeCount", SleeveCountKey = "SleeveCount",
			WallCountKey = "WallCount", ElecCountKey = "ElecCount", HangerCountKey = "HangerCount";
		public const string DuctLayerKey = "DuctLayer", PipeLayerKey = "PipeLayer", SleeveLayerKey = "SleeveLayer",
			WallLayerKey = "WallLayer", ElecLayerKey = "ElecLayer", HangerLayerKey = "HangerLayer";
		public const string DuctLayersKey = "DuctLayers", PipeLayersKey = "PipeLayers", SleeveLayersKey = "SleeveLayers",
			WallLayersKey = "WallLayers", ElecLayersKey = "ElecLayers", HangerSizesKey = "HangerSizes";
		public const string DuctFloorsKey = "DuctFloors", PipeFloorsKey = "PipeFloors", SleeveFloorsKey = "SleeveFloors",
			WallFloorsKey = "WallFloors", ElecFloorsKey = "ElecFloors";
		public const string DuctLocationKey = "DuctLocation", PipeLocationKey = "PipeLocation", SleeveLocationKey = "SleeveLocation",
			WallLocationKey = "WallLocation", ElecLocationKey = "ElecLocation", HangerLocationKey = "HangerLocation";
		public const string SizeKey = "Size", LengthKey = "Length";
		/// <summary>The offset floors: one "name=offset" entry per floor.</summary>
		public const string OffsetFloorsKey = "OffsetFloors";

		public Dictionary<string, int> IntValues = new Dictionary<string, int>();
		public Dictionary<string, string> StringValues = new Dictionary<string, string>();
		public Dictionary<string, double> DoubleValues = new Dictionary<string, double>();
		public Dictionary<string, List<string>> LayerLists = new Dictionary<string, List<string>>();
		public Dictionary<string, List<string>> FloorLists = new Dictionary<string, List<string>>();

		public List<string> DuctLayers = new List<string>(), PipeLayers = new List<string>(), SleeveLayers = new List<string>(),
			WallLayers = new List<string>(), ElecLayers = new List<string>(), HangerSizes = new List<string>();
		public List<string> DuctFloors = new List<string>(), PipeFloors = new List<string>(), SleeveFloors = new List<string>(),
			WallFloors = new List<string>(), ElecFloors = new List<string>();

		public Dictionary<string, int> ReadIntValues() => IntValues = ReadSingles<int>(IntCode);
		public Dictionary<string, string> ReadStringValues() => StringValues = ReadSingles<string>(TextCode);
		public Dictionary<string, double> ReadDoubleValues() => DoubleValues = ReadSingles<double>(RealCode);

		public void SaveIntValues() => WriteSingles(IntValues, IntCode);
		public void SaveStringValues() => WriteSingles(StringValues, TextCode);
		public void SaveDoubleValues() => WriteSingles(DoubleValues, RealCode);
		public void SaveLayerLists() => WriteLists(LayerLists);
		public void SaveFloorLists() => WriteLists(FloorLists);

		private List<string> LoadLayers(string key)
		{
			List<string> list = ReadList(key);
			LayerLists[key] = list;
			return list;
		}

		public void LoadDuctLayers() { DuctLayers = LoadLayers(DuctLayersKey); DuctFloors = FloorLists[DuctFloorsKey] = ReadList(DuctFloorsKey); }
		public void LoadPipeLayers() { PipeLayers = LoadLayers(PipeLayersKey); PipeFloors = FloorLists[PipeFloorsKey] = ReadList(PipeFloorsKey); }
		public void LoadSleeveLayers() { SleeveLayers = LoadLayers(SleeveLayersKey); SleeveFloors = FloorLists[SleeveFloorsKey] = ReadList(SleeveFloorsKey); }
		public void LoadWallLayers() { WallLayers = LoadLayers(WallLayersKey); WallFloors = FloorLists[WallFloorsKey] = ReadList(WallFloorsKey); }
		public void LoadElecLayers() { ElecLayers = LoadLayers(ElecLayersKey); ElecFloors = FloorLists[ElecFloorsKey] = ReadList(ElecFloorsKey); }
		public void LoadHangerSizes() => HangerSizes = LoadLayers(HangerSizesKey);

		/// <summary>The offset floors as stored ("name=offset" entries).</summary>
		public List<string> ReadOffsetFloors() => ReadList(OffsetFloorsKey);

		public void SaveOffsetFloors(List<string> floors) =>
			WriteLists(new Dictionary<string, List<string>> { { OffsetFloorsKey, floors } });
	}
}
