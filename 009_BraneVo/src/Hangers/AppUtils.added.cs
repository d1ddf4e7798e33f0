using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;

namespace Hangers
{
	/// <summary>The add-in's settings for the point import: the folders it was last used with and the project colour.</summary>
	public static class AppUtils
	{
		/// <summary>A folder setting; null when none is kept.</summary>
		private static string Setting(string key) =>
			WELCOME.WELCOME.Settings.TryGetValue(key, out string value) && !string.IsNullOrEmpty(value) ? value : null;

		public static string ProjectLastUsedFolder(Document doc) => Setting("LastUsedFolder:" + Path.GetFileNameWithoutExtension(doc.Name));
		public static string LastUsedFolder(Document doc) => Setting("LastUsedFolder");
		public static string ManualFolder(Document doc) => Setting("ManualFolder");
		public static string Bim360Folder(Document doc) => Setting("Bim360Folder");
		public static string FieldManagerFolder(Document doc) => Setting("FieldManagerFolder");

		/// <summary>Adds the folders of the ribbon's folder row (setting "RibbonFolders", ';'-separated) that the list lacks.</summary>
		public static void RibbonRowAddFolders(List<string> folders) =>
			folders.AddRange((Setting("RibbonFolders") ?? "").Split(';').Where(f => f.Length > 0 && !folders.Contains(f)).Distinct().ToList());

		/// <summary>The colour of the project's sketch layers (setting "ProjectColor", a colour index; 7 when unset).</summary>
		public static Color ProjectColor(Document doc) => Color.FromColorIndex(ColorMethod.ByAci, (short)WELCOME.WELCOME.GetInt("ProjectColor", 7));

		public static void SetAttributeValue(Dictionary<string, double> record, string key, double value) => record[key] = value;
	}
}
