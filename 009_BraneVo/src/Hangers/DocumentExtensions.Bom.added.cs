using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	/// <summary>The drawing as the BOM commands (GTPSCommands.HangerBom) ask for it.</summary>
	public static class DocumentBomExtensions
	{
		/// <summary>The drawing's file path; the BOM files are written beside it under its name.</summary>
		public static string GetClicPath(this Document doc) => doc.Name;

		public static Database GetDatabase(this Document doc) => doc.Database;

		/// <summary>The drawing's location-point markers; null when there is none.</summary>
		public static SelectionSet GetPartition(this Document doc) => SelectionProvider.SelectLocationPoints(doc);
	}
}
