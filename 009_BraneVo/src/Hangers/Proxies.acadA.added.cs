using Autodesk.AutoCAD.ApplicationServices;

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

	/// <summary>The default export folder: the drawing's folder.</summary>
	public static partial class SharedInstance119
	{
		public static string GetDefaultPath(Document doc) => System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(doc.Name));
	}

	/// <summary>The add-in's folder.</summary>
	public static partial class SharedInstance314
	{
		public static string GetAppLocation() => BlockInserter.BlockFolder;
	}
}
