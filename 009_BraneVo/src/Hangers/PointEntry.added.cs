using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using DRADATOR.Model;

namespace Hangers
{
	public sealed partial class PointEntry
	{
		private BlockDataReader blockData;

		/// <summary>The location points of the drawing, in point-number order.</summary>
		private List<LocationPoint> ReadPoints()
		{
			Document doc = settings.ActiveDocument;
			var points = new List<LocationPoint>();
			PromptSelectionResult all = doc.Editor.SelectAll(new SelectionFilter(LocationPoint.GetBlkFilter()));
			if (all.Status != PromptStatus.OK) return points;
			foreach (ObjectId id in all.Value.GetObjectIds())
			{
				var lp = new LocationPoint();
				if (lp.CreateLocationPointFromBlk(id, doc, true)) points.Add(lp);
			}
			return points.OrderBy(p => p.PointNumber).ToList();
		}

		/// <summary>Raises each system's stored counter above the highest point number in the drawing.</summary>
		public void updatePt()
		{
			blockData.ReadIntValues();
			foreach (var bySystem in ReadPoints().GroupBy(p => p.MepSys))
			{
				string key = bySystem.Key.ToString().Substring(0, 1) + bySystem.Key.ToString().Substring(1).ToLowerInvariant() + "Count";
				int next = (int)bySystem.Max(p => p.PointNumber) + 1;
				if (!blockData.IntValues.TryGetValue(key, out int stored) || stored < next) blockData.IntValues[key] = next;
			}
			blockData.SaveIntValues();
		}

		/// <summary>Writes the drawing's location points to "&lt;TemplateName&gt;&lt;drawing&gt;.&lt;extension&gt;" (ProjectData's point file).</summary>
		public void exportPt()
		{
			var project = new ProjectData(settings.ActiveDocument) { SystemCode = settings.TemplateName, NoteText = Path.GetFileNameWithoutExtension(settings.ActiveDocument.Name) };
			project.SetEntPoints(project.GetEntPoints());
			if (project.RunExportProcess()) settings.ActiveDocument.Editor.WriteMessage("\nPoints exported to " + settings.TemplateName + project.NoteText + "\n");
		}
	}

	public static class DataTableExtensions
	{
		/// <summary>The indexes of the rows whose "Selected" column is true.</summary>
		public static List<int> GetSelectedIds(this DataTable table)
		{
			var ids = new List<int>();
			if (!table.Columns.Contains("Selected")) return ids;
			for (int i = 0; i < table.Rows.Count; i++)
			{
				if (table.Rows[i]["Selected"] is bool b && b) ids.Add(i);
			}
			return ids;
		}
	}
}
