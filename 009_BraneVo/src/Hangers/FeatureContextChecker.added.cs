using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>Whether points keep the number their source carries instead of the running counter
	/// (the add-in setting "KeepSourceNumbers", 1 = on).</summary>
	public static partial class FeatureContextChecker
	{
		public static bool IsEnabled(Document doc) => WELCOME.WELCOME.GetInt("KeepSourceNumbers", 0) == 1;
	}
}
