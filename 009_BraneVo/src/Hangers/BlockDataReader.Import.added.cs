using System;
using System.Collections.Generic;

namespace Hangers
{
	/// <summary>The store as the point import (GTPS_ImportPts) uses it: the folders points were taken from and the import's marker values.</summary>
	public sealed partial class BlockDataReader
	{
		public const string NORTHINGKEY = "ImportNorthing", EASTINGKEY = "ImportEasting";
		public const string ProjectFolderKey = "ProjectFolder", LastUsedFolderKey = "LastUsedFolder", ManualFolderKey = "ManualFolder",
			Bim360FolderKey = "Bim360Folder", FieldManagerFolderKey = "FieldManagerFolder", DefaultFolderKey = "DefaultFolder";

		public string ProjectFolder = "", LastUsedFolder = "", ManualFolder = "", Bim360Folder = "", FieldManagerFolder = "", DefaultFolder = "";

		/// <summary>The import's values, written by Save.</summary>
		public Dictionary<string, double> InfoRecord = new Dictionary<string, double>();

		public Dictionary<string, double> Get3DInfo() => InfoRecord = Pick(ReadSingles<double>(RealCode), NORTHINGKEY, EASTINGKEY);

		public void Save() => WriteSingles(InfoRecord, RealCode);

		private string Folder(string key) => Convert.ToString(ReadValue(key, TypeCode.String).Value);

		public void LoadProjectFolder() => ProjectFolder = Folder(ProjectFolderKey);
		public void LoadLastUsedFolder() => LastUsedFolder = Folder(LastUsedFolderKey);
		public void LoadManualFolder() => ManualFolder = Folder(ManualFolderKey);
		public void LoadBim360Folder() => Bim360Folder = Folder(Bim360FolderKey);
		public void LoadFieldManagerFolder() => FieldManagerFolder = Folder(FieldManagerFolderKey);
		public void LoadDefaultFolder() => DefaultFolder = Folder(DefaultFolderKey);
	}
}
