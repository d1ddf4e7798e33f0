using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using HangerTablesLib;

namespace Hangers
{
	/// <summary>
	/// The store as the block-marking command (GTPS_FindBlock) uses it: the next point number,
	/// the last system name and the system and size lists per trade, and the marker's scale and
	/// rotation. Changes go through HangerSettings and are written here section by section.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string DuctPtNumberKey = "DuctPtNumber", PipePtNumberKey = "PipePtNumber", SleevePtNumberKey = "SleevePtNumber",
			ElecPtNumberKey = "ElecPtNumber", NonePtNumberKey = "NonePtNumber";
		public const string SystemNameKey = "DuctSystemName", PipeSystemNameKey = "PipeSystemName", SleeveSystemNameKey = "SleeveSystemName",
			ElecSystemNameKey = "ElecSystemName", NoneSystemNameKey = "NoneSystemName";
		public const string DuctSystemsSettingKey = "DuctSystems", PipeSystemsSettingKey = "PipeSystems", SleeveSystemsSettingKey = "SleeveSystems",
			ElecSystemsSettingKey = "ElecSystems";
		public const string DuctSizesSettingKey = "DuctSizes", PipeSizesSettingKey = "PipeSizes", SleeveSizesSettingKey = "SleeveSizes",
			ElecSizesSettingKey = "ElecSizes", NoneSizesSettingKey = "NoneSizes";
		public const string MPDSFKey = "MatchPropScale", MPRotKey = "MatchPropRotation";

		/// <summary>The sections of HangerSettings this reader saves.</summary>
		public string PtNumberSettingKey => "PointNumbers";
		public string SystemNameSettingKey => "SystemNames";
		public string HangerSettingsKey => "SystemLists";
		public string SizeSettingsKey => "SizeLists";
		public string MatchPropSettingKey => "MatchProperties";

		public List<string> DuctSystems = new List<string>(), PipeSystems = new List<string>(), SleeveSystems = new List<string>(),
			ElecSystems = new List<string>();
		public List<string> DuctSizes = new List<string>(), PipeSizes = new List<string>(), SleeveSizes = new List<string>(),
			ElecSizes = new List<string>(), NoneSizes = new List<string>();

		private Dictionary<string, int> pointNumbers = new Dictionary<string, int>();
		private Dictionary<string, string> lastSystemNames = new Dictionary<string, string>();

		private static Dictionary<string, T> Pick<T>(Dictionary<string, T> all, params string[] keys) =>
			keys.Where(all.ContainsKey).ToDictionary(k => k, k => all[k]);

		/// <summary>The stored next point number of each trade.</summary>
		public Dictionary<string, int> GetMEPSelections()
		{
			LoadPointNumbers();
			return pointNumbers;
		}

		public void LoadPointNumbers() =>
			pointNumbers = Pick(ReadSingles<int>(IntCode), DuctPtNumberKey, PipePtNumberKey, SleevePtNumberKey, ElecPtNumberKey, NonePtNumberKey);

		public void LoadSystemNames() =>
			lastSystemNames = Pick(ReadSingles<string>(TextCode), SystemNameKey, PipeSystemNameKey, SleeveSystemNameKey, ElecSystemNameKey, NoneSystemNameKey);

		/// <summary>The last system name of each trade (as loaded by LoadSystemNames).</summary>
		public Dictionary<string, string> GetSystems() => lastSystemNames;

		public void LoadSystemLists()
		{
			DuctSystems = ReadList(DuctSystemsSettingKey);
			PipeSystems = ReadList(PipeSystemsSettingKey);
			SleeveSystems = ReadList(SleeveSystemsSettingKey);
			ElecSystems = ReadList(ElecSystemsSettingKey);
		}

		public void LoadSizeLists()
		{
			DuctSizes = ReadList(DuctSizesSettingKey);
			PipeSizes = ReadList(PipeSizesSettingKey);
			SleeveSizes = ReadList(SleeveSizesSettingKey);
			ElecSizes = ReadList(ElecSizesSettingKey);
			NoneSizes = ReadList(NoneSizesSettingKey);
		}

		/// <summary>The marker's last scale and rotation.</summary>
		public Dictionary<string, double> GetScales() => Pick(ReadSingles<double>(RealCode), MPDSFKey, MPRotKey);

		public void SavePointNumbers() => SaveSection(PtNumberSettingKey);
		public void SaveSystemNames() => SaveSection(SystemNameSettingKey);
		public void SaveMatchProperties() => SaveSection(MatchPropSettingKey);

		public void SaveLists()
		{
			SaveSection(HangerSettingsKey);
			SaveSection(SizeSettingsKey);
		}

		/// <summary>Writes the section's changed settings into the drawing: whole numbers, reals, text or name lists.</summary>
		private void SaveSection(string section) =>
			WriteAll(HangerSettings.Take(section).Select(kv => new KeyValuePair<string, TypedValue[]>(kv.Key,
				kv.Value is List<string> list ? list.Select(s => new TypedValue(ListCode, s)).ToArray()
				: kv.Value is int i ? new[] { new TypedValue(IntCode, i) }
				: kv.Value is double d ? new[] { new TypedValue(RealCode, d) }
				: new[] { new TypedValue(TextCode, Convert.ToString(kv.Value)) })).ToList());
	}
}
