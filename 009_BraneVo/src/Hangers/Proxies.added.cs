using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;

namespace Hangers
{
	/// <summary>Metric drawing: MEASUREMENT is 1.</summary>
	public static partial class SharedInstance053
	{
		public static bool UsingMetric(Document doc) => System.Convert.ToInt32(Application.GetSystemVariable("MEASUREMENT")) == 1;
	}

	/// <summary>Imperial drawing: MEASUREMENT is 0.</summary>
	public static partial class SharedInstance232
	{
		public static bool IsImperial(Document doc) => System.Convert.ToInt32(Application.GetSystemVariable("MEASUREMENT")) == 0;
	}
}

namespace Hangers
{
	/// <summary>The project name kept in the drawing's store.</summary>
	public static class Marker398 { public static List<string> Read(Document doc) => StoredText.Read(doc, BlockDataReader.ProjectNameKey); }
}
