using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>The extension of the exported point file, from the add-in settings ("ExportExtension", csv when unset).</summary>
	public static partial class ExtensionProvider
	{
		public static string GetExtension(Document doc) =>
			WELCOME.WELCOME.Settings.TryGetValue("ExportExtension", out string ext) && !string.IsNullOrEmpty(ext) ? ext : "csv";
	}
}
