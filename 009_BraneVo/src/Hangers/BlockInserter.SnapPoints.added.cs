using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>Snap points of objects and the layer of placed markers, for the selection-point command.</summary>
	public static partial class BlockInserter
	{
		/// <summary>The snap points of one kind ("Insert", "Center", "Mid", "End", "Node", "Quad", "Grips") of the object.</summary>
		public static List<Point3d> GrabPoints(Document doc, string type, ObjectId id)
		{
			var pts = new List<Point3d>();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				if (t.GetObject(id, OpenMode.ForRead) is Entity e) GrabPoints(doc, type, e, ref pts);
				t.Commit();
			}
			return pts;
		}

		/// <summary>Adds the entity's snap points of that kind to the list.</summary>
		public static void GrabPoints(Document doc, string type, Entity e, ref List<Point3d> pts)
		{
			bool grips = type == "Grips";
			if ((type == "Insert" || grips) && e is BlockReference br) pts.Add(br.Position);
			if ((type == "Node" || grips) && e is DBPoint p) pts.Add(p.Position);
			if (e is Circle c)
			{
				if (type == "Center" || grips) pts.Add(c.Center);
				if (type == "Quad" || grips)
				{
					pts.Add(c.Center + new Vector3d(c.Radius, 0, 0));
					pts.Add(c.Center + new Vector3d(0, c.Radius, 0));
					pts.Add(c.Center - new Vector3d(c.Radius, 0, 0));
					pts.Add(c.Center - new Vector3d(0, c.Radius, 0));
				}
			}
			else if (e is Curve cv)
			{
				if (type == "End" || grips) { pts.Add(cv.StartPoint); pts.Add(cv.EndPoint); }
				if (type == "Mid" || grips) pts.Add(cv.GetPointAtDist(cv.Length / 2));
			}
		}

		/// <summary>A size text in drawing units shown at the drawing's scale (a number times the scale); other text as it is.</summary>
		public static string UpdateScaleText(string text, double scale) =>
			double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? (v * scale).ToString(CultureInfo.InvariantCulture) : text;

		/// <summary>The named block's definition in the drawing's current space, imported when missing.</summary>
		public static ObjectId getCurLTIdbyName(Document doc, string blockName, Database db) => ImportBlock(doc, blockName, db.CurrentSpaceId);

		/// <summary>The transform from the named UCS to world ("World" is the identity); found tells whether the drawing has it.</summary>
		public static object GetUcsMatrix(Document doc, string name, ref bool found)
		{
			found = string.Equals(name, "World", StringComparison.OrdinalIgnoreCase);
			if (found) return Matrix3d.Identity;
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var table = (UcsTable)t.GetObject(doc.Database.UcsTableId, OpenMode.ForRead);
				object m = null;
				if (table.Has(name))
				{
					var u = (UcsTableRecord)t.GetObject(table[name], OpenMode.ForRead);
					m = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
						u.Origin, u.XAxis, u.YAxis, u.XAxis.CrossProduct(u.YAxis));
					found = true;
				}
				t.Commit();
				return m;
			}
		}

		/// <summary>The filter narrowed to the named blocks (the add-in's point blocks when none are named).</summary>
		public static TypedValue[] GetRegExSelectionSetCriteria(TypedValue[] filter, ref string[] blockNames, bool exclude)
		{
			if (blockNames.Length == 0) blockNames = new[] { "LocationPoint", "BuildingControlPoint" };
			string names = string.Join(",", blockNames);
			var list = new List<TypedValue>(filter) { new TypedValue((int)DxfCode.BlockName, exclude ? "~" + names : names) };
			return list.ToArray();
		}

		/// <summary>Asks for the drawing's units when it has none set: Inches, Feet, Millimeters or Meters; Undefined when cancelled.</summary>
		public static UnitsValue GetDefaultUnits()
		{
			var opts = new PromptKeywordOptions("\nDrawing units [Inches/Feet/Millimeters/Meters]");
			foreach (string k in new[] { "Inches", "Feet", "Millimeters", "Meters" }) opts.Keywords.Add(k);
			PromptResult r = Application.DocumentManager.MdiActiveDocument.Editor.GetKeywords(opts);
			return r.Status == PromptStatus.OK && Enum.TryParse(r.StringResult, out UnitsValue u) ? u : UnitsValue.Undefined;
		}

		/// <summary>Puts the markers at the point (in the current space) on the layer, created when missing.</summary>
		public static void ApplyLayer(Document doc, Point3d position, string layer)
		{
			EnsureLayer(doc, layer);
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead);
				foreach (ObjectId id in space)
				{
					if (t.GetObject(id, OpenMode.ForRead) is BlockReference br && br.Position.IsEqualTo(position))
					{
						br.UpgradeOpen();
						br.Layer = layer;
					}
				}
				t.Commit();
			}
		}
	}
}
