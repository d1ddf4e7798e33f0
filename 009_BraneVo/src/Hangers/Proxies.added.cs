using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using Autodesk.AutoCAD.Geometry;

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

namespace Hangers
{
	/// <summary>One-line proxies of the mapping and dimension commands: the project name kept in the
	/// store, opening a dimension for its edit, and a distance as text.</summary>
	public static class Marker398 { public static List<string> Read(Document doc) => StoredText.Read(doc, BlockDataReader.ProjectNameKey); }
	public static class SharedInstance449 { public static void Prepare(Entity ent) { if (!ent.IsWriteEnabled) ent.UpgradeOpen(); } }
	public static class Marker410 { public static string Format(double value) => Converter.DistanceToString(value, DistanceUnitFormat.Decimal, 4); }
}

namespace Hangers
{
	/// <summary>One-line proxies of DrawingEntity's span: the distance between two points, rounded to two places like the entity's rounded points.</summary>
	internal static class SharedInstance020 { public static double Measure(Point3d a, Point3d b) => a.DistanceTo(b); }
	internal static class DistanceRounding { public static double Round(double value) => Math.Round(value, 2); }
}

namespace Hangers
{
	using System.Collections.Generic;
	using System.Data;
	using Autodesk.AutoCAD.ApplicationServices;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.EditorInput;
	using DRADATOR.Model;

	/// <summary>One-line proxies of the offset-point command: list sorting, the store's dictionaries,
	/// the anchor point's values and the editor.</summary>
	internal static class SharedInstance055 { public static void Sort(List<string> list) => list.Sort(); }
	internal static class SharedInstance305 { public static Database Read(Document doc) => doc.Database; }
	internal static class SharedInstance069 { public static void Set(Dictionary<string, string> values, string key, string value) => values[key] = value; }
	internal static class AttributeDefinitionWriter { public static void Write(Dictionary<string, List<string>> lists, string key, List<string> values) => lists[key] = values; }
	internal static class AttributeDoubleSetter { public static void Set(Dictionary<string, double> values, string key, double value) => values[key] = value; }
	internal static class AttributeIntWriter { public static void Write(Dictionary<string, int> values, string key, int value) => values[key] = value; }
	internal static class SharedInstance356 { public static bool Remove(Dictionary<string, int> values, string key) => values.Remove(key); }
	internal static class SharedInstance109 { public static DataTable Create() => new DataTable(); }
	internal static class SharedInstance149 { public static object Read(Document doc) => doc.GetAcadDocument(); }
	internal static class SharedInstance139 { public static KeywordCollection GetKeywords(PromptPointOptions options) => options.Keywords; }
	internal static class SharedInstance410 { public static void Add(KeywordCollection keywords, string keyword) => keywords.Add(keyword); }
	internal static class EditorFlusher { public static void Flush(Editor editor) => editor.UpdateScreen(); }
	internal static class LocationPointNameReader { public static string Read(LocationPoint lp) => lp.LocationPointName; }
	internal static class DescriptionReader { public static string Read(LocationPoint lp) => lp.PointString; }
	internal static class SharedInstance394 { public static string Read(LocationPoint lp) => lp.GetWallSizeSummary(); }
	internal static class Marker416 { public static string Read(LocationPoint lp) => lp.GetServiceType(); }
	internal static class BlockLayerNameReader { public static string Read(LocationPoint lp) => lp.GetWallSize(); }
	internal static class BlockLinetypeReader { public static string Read(LocationPoint lp) => lp.GetRefScheme(); }
	internal static class ScaleReader { public static Scale3d Read(LocationPoint lp) => lp.Scale; }
	internal static class Marker402 { public static void SetScale(LocationPoint lp, Scale3d scale) => lp.Scale = scale; }
	internal static class ElevationSetter { public static void Set(LocationPoint lp, double elevation) => lp.Elevation = elevation; }
	internal static class LocationNumberSetter { public static void Set(LocationPoint lp, double number) => lp.PointNumber = number; }
	internal static class LocationCountReader { public static double Read(LocationPoint lp) => lp.PointNumber; }

}
