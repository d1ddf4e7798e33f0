using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using DRADATOR.Model;

namespace Hangers;

/// <summary>The export half of ProjectData: the points it reads from the drawing and the point file it writes.</summary>
public sealed partial class ProjectData
{
	/// <summary>Every block reference of the drawing; null when there is none.</summary>
	public SelectionSet GetEntPoints() => SelectionProvider.GetSelectionSet(Document);

	/// <summary>The location points of the set (other blocks are skipped) and their systems.</summary>
	public void SetEntPoints(SelectionSet ids)
	{
		foreach (LocationPoint lp in Read(ids))
		{
			if (!LocationPoints.Contains(lp)) LocationPoints.Add(lp);
			if (!Systems.Contains(lp.MepSys)) Systems.Add(lp.MepSys);
		}
	}

	/// <summary>Refreshes the kept points from the set: a kept point takes the values its block has now; others stay out.</summary>
	public void SetFilteredEntPoints(SelectionSet ids)
	{
		foreach (LocationPoint lp in Read(ids))
		{
			int i = LocationPoints.IndexOf(lp);
			if (i >= 0) LocationPoints[i] = lp;
		}
	}

	private List<LocationPoint> Read(SelectionSet ids)
	{
		var points = new List<LocationPoint>();
		if (ids == null) return points;
		foreach (ObjectId id in ids.GetObjectIds())
		{
			var lp = new LocationPoint();
			if (lp.CreateLocationPointFromBlk(id, Document, true)) points.Add(lp);
		}
		return points;
	}

	/// <summary>The point file of the export: &lt;SystemCode&gt;/&lt;NoteText&gt;.&lt;extension&gt;, one line per control point then
	/// per location point (number, northing, easting, elevation, description) joined by the separator; false when it can't be written.</summary>
	public bool RunExportProcess()
	{
		string ext = RegistryReader.GetExportFormat(Document) == 3 ? "pnt" : ExtensionProvider.GetExtension(Document);
		var lines = ControlPoints.Select(p => Line(p.PointString, p.Easting, p.Northing, p.Elevation, p.PointDesc))
			.Concat(LocationPoints.Select(p => Line(p.PointString, p.Easting, p.Northing, p.Elevation, p.PointDesc)));
		try
		{
			File.WriteAllLines(Path.Combine(SystemCode, NoteText + "." + ext), lines);
		}
		catch (IOException)
		{
			return false;
		}
		IsExported = true;
		return true;
	}

	private string Line(string number, double e, double n, double z, string desc) =>
		string.Join(separator, number, n.ToString(CultureInfo.InvariantCulture), e.ToString(CultureInfo.InvariantCulture), z.ToString(CultureInfo.InvariantCulture), desc ?? "");
}
