using System.Collections.Generic;

namespace Hangers
{
	/// <summary>
	/// The store as the hanger-spacing command uses it: the sheet header values and the name lists
	/// of sizes, materials, systems, spacings, insulations and loads.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string CheckerNameKey = "CheckerName", ApprovalNameKey = "ApprovalName", SheetTitleKey = "SheetTitle",
			SheetNumberKey = "SheetNumber", ScaleTextKey = "ScaleText", DateTextKey = "DateText";
		public const string ProjectNumberKey = "ProjectNumber", ProjectNameKey = "ProjectName", ClientNameKey = "ClientName",
			DrawingNumberKey = "DrawingNumber", RevisionCodeKey = "RevisionCode", DesignerNameKey = "DesignerName";
		public const string StatusTextKey = "StatusText", NotesTextKey = "NotesText";
		public const string SizeNamesKey = "SizeNames", MaterialNamesKey = "MaterialNames", SystemNamesKey = "SystemNames",
			SpacingNamesKey = "SpacingNames", InsulationNamesKey = "InsulationNames", LoadNamesKey = "LoadNames";

		public List<string> sizeNames = new List<string>(), materialNames = new List<string>(), systemNames = new List<string>(),
			spacingNames = new List<string>(), insulationNames = new List<string>(), loadNames = new List<string>();

		public Dictionary<string, int> GetIndex() => ReadIntValues();
		public Dictionary<string, string> GetTextValues() => ReadStringValues();
		public Dictionary<string, double> GetNumericValues() => ReadDoubleValues();

		public void ReadSizes() => sizeNames = LoadLayers(SizeNamesKey);
		public void ReadMaterials() => materialNames = LoadLayers(MaterialNamesKey);
		public void ReadSystems() => systemNames = LoadLayers(SystemNamesKey);
		public void ReadSpacings() => spacingNames = LoadLayers(SpacingNamesKey);
		public void ReadInsulations() => insulationNames = LoadLayers(InsulationNamesKey);
		public void ReadLoads() => loadNames = LoadLayers(LoadNamesKey);

		/// <summary>Saves every value and list the reader holds.</summary>
		public void SaveAllKeyValuePair()
		{
			SaveIntValues();
			SaveStringValues();
			SaveDoubleValues();
			SaveLayerLists();
			SaveFloorLists();
		}
	}
}
