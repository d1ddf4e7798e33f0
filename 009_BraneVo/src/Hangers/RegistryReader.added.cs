using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>The point-export format chosen in the add-in settings ("ExportFormat"; 1 plain file, 2 also an .lmp link file, 3 a .pnt file).</summary>
	public static partial class RegistryReader
	{
		public static int GetExportFormat(Document doc) => WELCOME.WELCOME.GetInt("ExportFormat", 1);
	}
}
