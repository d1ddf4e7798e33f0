using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	/// <summary>One-line proxies of the mapping and dimension commands: the project name kept in the
	/// store, opening a dimension for its edit, and a distance as text.</summary>
	public static class Marker398 { public static List<string> Read(Document doc) => StoredText.Read(doc, BlockDataReader.ProjectNameKey); }
	public static class SharedInstance449 { public static void Prepare(Entity ent) { if (!ent.IsWriteEnabled) ent.UpgradeOpen(); } }
	public static class Marker410 { public static string Format(double value) => Converter.DistanceToString(value, DistanceUnitFormat.Decimal, 4); }
}
