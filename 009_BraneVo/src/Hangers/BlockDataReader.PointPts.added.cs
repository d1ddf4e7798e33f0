using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>
	/// The store as the command placing markers on drawing points (GTPS_PointPts) uses it: the next
	/// number, the chosen block and the block list of each trade, each trade's point layer, and the
	/// marker's scale and elevation.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string DuctworkPtsHandle = "DuctworkPtNumber", PlumbingPtsHandle = "PlumbingPtNumber", SleevingPtsHandle = "SleevingPtNumber",
			WallPtsHandle = "WallPtNumber", ElecPtsHandle = "ElecPtNumber", HangerPtsHandle = "HangerPtNumber";
		public const string DuctworkLayerKey = "DuctworkLayer", PlumbingLayerKey = "PlumbingLayer", SleevingLayerKey = "SleevingLayer";
		public const string DuctworkPtLayerKey = "DuctworkPtLayer", PlumbingPtLayerKey = "PlumbingPtLayer", SleevingPtLayerKey = "SleevingPtLayer",
			WallPtLayerKey = "WallPtLayer", ElecPtLayerKey = "ElecPtLayer", HangerPtLayerKey = "HangerPtLayer";
		public const string DuctworkBlocksKey = "DuctworkBlocks", PlumbingBlocksKey = "PlumbingBlocks", SleevingBlocksKey = "SleevingBlocks",
			WallBlocksKey = "WallBlocks", ElecBlocksKey = "ElecBlocks", HangerBlocksKey = "HangerBlocks";
		public const string LocPtScaleKey = "LocPtScale", LocPtElevationKey = "LocPtElevation";

		public List<string> DuctworkBlocks = new List<string>(), PlumbingBlocks = new List<string>(), SleevingBlocks = new List<string>(),
			WallBlocks = new List<string>(), ElecBlocks = new List<string>(), HangerBlocks = new List<string>();

		private readonly Dictionary<string, TypedValue> pointLayers = new Dictionary<string, TypedValue>();

		/// <summary>One group of the store's entries: chosen blocks and lists are held until saved, numbers are written at once.</summary>
		public sealed class StoreBlock
		{
			private readonly BlockDataReader reader;

			internal StoreBlock(BlockDataReader owner)
			{
				reader = owner;
			}

			public void StoreAttributeValue(string key, string value) => reader.StringValues[key] = value ?? "";

			public void StoreAttributeList(string key, List<string> values) => reader.LayerLists[key] = new List<string>(values);

			public void StoreAttributeDouble(string key, double value) => reader.DoubleValues[key] = value;

			public bool DrawingBlockHasAttribute(string key) => reader.ReadAll().ContainsKey(key);

			public void DrawingBlockHasAttributeValueStore(string key, int value) => reader.WriteValue(key, new TypedValue(IntCode, value));
		}

		public StoreBlock NumberBlock => new StoreBlock(this);
		public StoreBlock LayerBlock => new StoreBlock(this);
		public StoreBlock BlockListBlock => new StoreBlock(this);
		public StoreBlock SettingsBlock => new StoreBlock(this);

		/// <summary>The stored next number of each trade.</summary>
		public Dictionary<string, int> GetNextNumberByLayer() =>
			Pick(ReadSingles<int>(IntCode), DuctworkPtsHandle, PlumbingPtsHandle, SleevingPtsHandle, WallPtsHandle, ElecPtsHandle, HangerPtsHandle);

		/// <summary>The block last chosen for each trade.</summary>
		public Dictionary<string, string> GetPtsLayersByLayer() =>
			Pick(ReadSingles<string>(TextCode), DuctworkLayerKey, PlumbingLayerKey, SleevingLayerKey, WallLayerKey, ElecLayerKey, HangerLayerKey);

		/// <summary>Each trade's block list, as offered in the dialog.</summary>
		public void SetDuctCPtLayerDisplayLimit() => DuctworkBlocks = ReadList(DuctworkBlocksKey);
		public void SetPlumbCPtLayerDisplayLimit() => PlumbingBlocks = ReadList(PlumbingBlocksKey);
		public void SetSleeveCPtLayerDisplayLimit() => SleevingBlocks = ReadList(SleevingBlocksKey);
		public void SetWallCPtLayerDisplayLimit() => WallBlocks = ReadList(WallBlocksKey);
		public void SetElecCPtLayerDisplayLimit() => ElecBlocks = ReadList(ElecBlocksKey);
		public void SetHngCPtLayerDisplayLimit() => HangerBlocks = ReadList(HangerBlocksKey);

		/// <summary>Holds a trade's point layer until DisplayPtsLayersSelectionChanged writes it.</summary>
		public void ModifyXdata(string key, TypedValue value) => pointLayers[key] = value;

		/// <summary>Writes the chosen blocks and block lists.</summary>
		public void DisplayLayerSelectionChanged()
		{
			SaveStringValues();
			SaveLayerLists();
		}

		/// <summary>Writes the point layers changed with ModifyXdata.</summary>
		public void DisplayPtsLayersSelectionChanged() =>
			WriteAll(pointLayers.Select(kv => new KeyValuePair<string, TypedValue[]>(kv.Key, new[] { kv.Value })).ToList());

		/// <summary>The marker's stored scale and elevation.</summary>
		public Dictionary<string, double> GetListValues() => Pick(ReadDoubleValues(), LocPtScaleKey, LocPtElevationKey);

		public void SaveListValues() => SaveDoubleValues();

		/// <summary>Drops the empty and repeated names from the stored block lists.</summary>
		public void CheckforUnusedBlockRefs()
		{
			var lists = new Dictionary<string, List<string>>();
			foreach (string key in new[] { DuctworkBlocksKey, PlumbingBlocksKey, SleevingBlocksKey, WallBlocksKey, ElecBlocksKey, HangerBlocksKey })
			{
				List<string> stored = ReadList(key);
				List<string> used = stored.Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
				if (used.Count != stored.Count)
				{
					lists[key] = used;
				}
			}
			WriteLists(lists);
		}
	}
}
