using Autodesk.AutoCAD.DatabaseServices;
using Hangers;

namespace BraneVo
{
	/// <summary>The add-in's own state: the active space and the folder last used.</summary>
	internal sealed class This
	{
		public static readonly This Obj = new This();
		public ObjectId ActiveSpace => ActiveSpaceReader.Read(ActiveDocumentProvider.Get());
		public string GetLastFolderPath() => WELCOME.WELCOME.Settings.TryGetValue("LastFolder", out string folder) ? folder : "";
	}
}
