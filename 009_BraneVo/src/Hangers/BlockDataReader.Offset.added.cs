using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>
	/// The store under the names the offset-point command (GTPS_PointOffsetPts) uses: the same
	/// per-system counters, last texts, name lists and last values as the point-placement commands.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string DuctNumberKey = DuctCountKey, PipeNumberKey = PipeCountKey, SleeveNumberKey = SleeveCountKey,
			WallNumberKey = WallCountKey, ElecNumberKey = ElecCountKey, HangerNumberKey = HangerCountKey;
		public const string DuctTextKey = DuctLayerKey, PipeTextKey = PipeLayerKey, SleeveTextKey = SleeveLayerKey,
			WallTextKey = WallLayerKey, ElecTextKey = ElecLayerKey, HangerTextKey = HangerLayerKey;
		public const string DuctListKey = DuctLayersKey, PipeListKey = PipeLayersKey, SleeveListKey = SleeveLayersKey,
			WallListKey = WallLayersKey, ElecListKey = ElecLayersKey, HangerListKey = HangerSizesKey;
		public const string ElevationKey = LengthKey;

		public Dictionary<string, string> TextValues => StringValues;
		public List<string> DuctValues => DuctLayers;
		public List<string> PipeValues => PipeLayers;
		public List<string> SleeveValues => SleeveLayers;
		public List<string> WallValues => WallLayers;
		public List<string> ElecValues => ElecLayers;
		public List<string> HangerValues => HangerSizes;

		public Dictionary<string, string> ReadTextValues() => ReadStringValues();
		public void LoadDuctValues() => LoadDuctLayers();
		public void LoadPipeValues() => LoadPipeLayers();
		public void LoadSleeveValues() => LoadSleeveLayers();
		public void LoadWallValues() => LoadWallLayers();
		public void LoadElecValues() => LoadElecLayers();
		public void LoadHangerValues() => LoadHangerSizes();

		public TypedValue GetValue(string key, TypeCode type) => ReadValue(key, type);
		public void SetValue(string key, TypedValue value) => WriteValue(key, value);
		public void SaveTextValues() => SaveStringValues();
		/// <summary>Writes the name lists.</summary>
		public void SaveValues() => SaveLayerLists();
	}
}
