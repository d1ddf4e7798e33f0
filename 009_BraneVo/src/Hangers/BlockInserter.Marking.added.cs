using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	public static partial class BlockInserter
	{
		private static readonly UnitsValue[] unitChoices = { UnitsValue.Inches, UnitsValue.Feet, UnitsValue.Millimeters, UnitsValue.Centimeters, UnitsValue.Meters };

		/// <summary>Asks for the drawing units; Undefined when the dialog is cancelled.</summary>
		public static UnitsValue ShowUnitsDialog()
		{
			int chosen = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms("The drawing has no units. Which units does it use?", "Drawing units",
				unitChoices.Select(u => u.ToString()).ToList());
			return chosen < 0 ? UnitsValue.Undefined : unitChoices[chosen];
		}

		/// <summary>Narrows a block filter to references that carry attributes (whose values the marks read).
		/// The delimiters that split those values default to none; anonymous-block filters are narrowed the same way.</summary>
		public static TypedValue[] SelectionFilterDictionary(TypedValue[] filter, ref string[] delimiters, bool anonymous)
		{
			delimiters = delimiters ?? new string[0];
			return filter.Concat(new[] { new TypedValue((int)DxfCode.HasSubentities, 1) }).ToArray();
		}

		/// <summary>Adds the block's top points: the end points of its parts (placed by the reference)
		/// that lie at the highest elevation, each once.</summary>
		public static void CalcMarkPts(BlockReference br, Document doc, ref List<Point3d> points)
		{
			var parts = new DBObjectCollection();
			br.Explode(parts);
			var all = new List<Point3d>();
			foreach (DBObject o in parts)
			{
				if (o is Curve c)
				{
					all.Add(c.StartPoint);
					all.Add(c.EndPoint);
				}
				else if (o is DBPoint p)
				{
					all.Add(p.Position);
				}
				else if (o is Entity e)
				{
					all.Add(e.GeometricExtents.MinPoint);
					all.Add(e.GeometricExtents.MaxPoint);
				}
			}
			if (all.Count == 0)
			{
				return;
			}
			double top = all.Max(p => p.Z);
			foreach (Point3d p in all.Where(p => p.Z > top - Tolerance.Global.EqualPoint))
			{
				if (!points.Any(q => q.IsEqualTo(p)))
				{
					points.Add(p);
				}
			}
		}

		/// <summary>Makes the layer ready; layers belong to the drawing, whichever space is current.</summary>
		public static ObjectId EnsureLayer(Document doc, string name, ObjectId spaceId) => EnsureLayer(doc, name);

		/// <summary>The application names registered in the active drawing; without AutoCAD's own (ACAD*) when asked.</summary>
		public static List<string> GetRegisteredApps(bool withoutBuiltIn)
		{
			Document doc = ActiveDocumentProvider.Get();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var rat = (RegAppTable)t.GetObject(doc.Database.RegAppTableId, OpenMode.ForRead);
				List<string> names = rat.Cast<ObjectId>().Select(id => ((RegAppTableRecord)t.GetObject(id, OpenMode.ForRead)).Name)
					.Where(n => !withoutBuiltIn || !n.StartsWith("ACAD", System.StringComparison.OrdinalIgnoreCase)).ToList();
				t.Commit();
				return names;
			}
		}

		/// <summary>The index of the first of the applications whose xdata the entity carries; -1 when it carries none of them.</summary>
		public static int FindRegisteredApp(Entity entity, List<string> apps) => apps.FindIndex(a => entity.GetXDataForApplication(a) != null);

		/// <summary>The building level's layer, made ready; the space does not matter for layers.</summary>
		public static ObjectId InsertLevel(Document doc, string level, ObjectId spaceId) => EnsureLayer(doc, level);

		/// <summary>The layer the imported points of a prefix (or utility code) are sketched on, in the colour given.</summary>
		public static ObjectId CreateSketchBlock(Document doc, string name, Autodesk.AutoCAD.Colors.Color color)
		{
			ObjectId id = EnsureLayer(doc, string.IsNullOrEmpty(name) ? "0" : name);
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				((LayerTableRecord)t.GetObject(id, OpenMode.ForWrite)).Color = color;
				t.Commit();
			}
			return id;
		}

		/// <summary>Gives the attributes of the marker just placed (the current space's last entity) the text height and,
		/// when one is given, their own layer.</summary>
		internal static void StyleLastMarker(Document doc, double textHeight, string attributeLayer)
		{
			if (!string.IsNullOrEmpty(attributeLayer))
			{
				EnsureLayer(doc, attributeLayer);
			}
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead);
				ObjectId last = space.Cast<ObjectId>().Last();
				foreach (ObjectId attId in ((BlockReference)t.GetObject(last, OpenMode.ForRead)).AttributeCollection)
				{
					var att = (AttributeReference)t.GetObject(attId, OpenMode.ForWrite);
					if (textHeight > 0)
					{
						att.Height = textHeight;
					}
					if (!string.IsNullOrEmpty(attributeLayer))
					{
						att.Layer = attributeLayer;
					}
				}
				t.Commit();
			}
		}
	}
}
