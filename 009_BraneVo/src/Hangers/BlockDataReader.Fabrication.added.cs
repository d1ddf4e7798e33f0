using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>
	/// The store under the names GTPS_AddCADmepPts uses: the per-system counters and last layers of the
	/// point-placement commands, the marker's scale and rotation, and per system the last Fabrication item id
	/// with the list of the ids used.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string mechElevationOffsetDimValue = DuctCountKey, shtMetalElevationOffsetDimValue = PipeCountKey,
			sleeveElevationOffsetDimValue = SleeveCountKey, partitionElevationOffsetDimValue = WallCountKey,
			electricalElevationOffsetDimValue = ElecCountKey, hangerElevationOffsetDimValue = HangerCountKey;
		public const string drawFabDuctLayer = DuctLayerKey, drawFabShtMetalLayer = PipeLayerKey, drawFabSleeveLayer = SleeveLayerKey,
			drawFabPartitionLayer = WallLayerKey, drawFabElectricalLayer = ElecLayerKey, drawFabHangerLayer = HangerLayerKey;
		public const string drawLocPtNumXSize = MPDSFKey, drawLocPtNumYSize = MPRotKey;
		public const string ductElementID = "DuctFabId", pipeElementID = "PipeFabId", sleeveElementID = "SleeveFabId",
			wallElementID = "WallFabId", elecElementID = "ElecFabId", hangerElementID = "HangerFabId";
		public const string materialListKey = "DuctFabIds", sizeListKey = "PipeFabIds", serviceListKey = "SleeveFabIds",
			finishListKey = "WallFabIds", coatingListKey = "ElecFabIds", orientationListKey = "HangerFabIds";

		public Dictionary<string, int> LocationInts => IntValues;
		public Dictionary<string, double> LocationDoubles => DoubleValues;
		public Dictionary<string, string> FabricationIds = new Dictionary<string, string>();
		public Dictionary<string, List<string>> LocationLists = new Dictionary<string, List<string>>();
		public List<string> MaterialList = new List<string>(), SizeList = new List<string>(), ServiceList = new List<string>(),
			FinishList = new List<string>(), CoatingList = new List<string>(), OrientationList = new List<string>();

		public Dictionary<string, int> getLocationDataInts() => ReadIntValues();
		public Dictionary<string, double> getLocationDataDoubles() => ReadDoubleValues();
		public Dictionary<string, string> getFabByType() => FabricationIds;
		public TypedValue getRecordValue(string key, TypeCode type) => ReadValue(key, type);
		public void editRecordData(string key, TypedValue value) => WriteValue(key, value);

		public void loadLayerData()
		{
			LoadDuctLayers();
			LoadPipeLayers();
			LoadSleeveLayers();
			LoadWallLayers();
			LoadElecLayers();
		}

		public void loadFabricationData() =>
			FabricationIds = Pick(ReadSingles<string>(TextCode), ductElementID, pipeElementID, sleeveElementID, wallElementID, elecElementID, hangerElementID);

		public void loadLocationData()
		{
			ReadIntValues();
			ReadDoubleValues();
		}

		public void loadHangerData() => LoadHangerSizes();
		public void loadRecordData() => ReadStringValues();

		public void loadListData()
		{
			LocationLists[materialListKey] = MaterialList = ReadList(materialListKey);
			LocationLists[sizeListKey] = SizeList = ReadList(sizeListKey);
			LocationLists[serviceListKey] = ServiceList = ReadList(serviceListKey);
			LocationLists[finishListKey] = FinishList = ReadList(finishListKey);
			LocationLists[coatingListKey] = CoatingList = ReadList(coatingListKey);
			LocationLists[orientationListKey] = OrientationList = ReadList(orientationListKey);
		}

		/// <summary>Writes the last item id of each system.</summary>
		public void saveEntityExtendedData() => WriteSingles(FabricationIds, TextCode);
		/// <summary>Writes the id lists.</summary>
		public void saveEntityExtendedDataInFile() => WriteLists(LocationLists);
		public void timeStampAndSaveLocEDtoFile() => SaveDoubleValues();
		public void updateExtendedDataFile() => SaveIntValues();
	}
}
