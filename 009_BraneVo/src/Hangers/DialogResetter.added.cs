using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>Turns file dialogs back on (FILEDIA 1) before a step that may show one.</summary>
	public static partial class DialogResetter
	{
		public static void Reset() => Application.SetSystemVariable("FILEDIA", (short)1);
	}
}
