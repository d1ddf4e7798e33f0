using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>Metric drawing: MEASUREMENT is 1.</summary>
	public static partial class SharedInstance053
	{
		public static bool UsingMetric(Document doc) => System.Convert.ToInt32(Application.GetSystemVariable("MEASUREMENT")) == 1;
	}
}
