using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>Whether labels taken from object info carry the MEP system field (the add-in setting "MepLabels", 1 = on).</summary>
	public static partial class DocumentStateReader
	{
		public static bool IsStateMep(Document doc) => WELCOME.WELCOME.GetInt("MepLabels", 0) == 1;
	}
}
