using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	/// <summary>Block, layer and insert helpers of the point commands.</summary>
	public static partial class BlockInserter
	{
		/// <summary>The add-in folder, where the marker block drawings are kept.</summary>
		public static string BlockFolder => Path.GetDirectoryName(new System.Uri(typeof(BlockInserter).Assembly.CodeBase).LocalPath);

		/// <summary>Distances are kept in drawing units; a value is used as given.</summary>
		public static double ScaleValue(double value) => value;

		/// <summary>Creates the layer when the drawing lacks it.</summary>
		public static ObjectId EnsureLayer(Document doc, string name)
		{
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var lt = (LayerTable)t.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
				ObjectId id;
				if (lt.Has(name))
				{
					id = lt[name];
				}
				else
				{
					lt.UpgradeOpen();
					var l = new LayerTableRecord { Name = name };
					id = lt.Add(l);
					t.AddNewlyCreatedDBObject(l, true);
				}
				t.Commit();
				return id;
			}
		}

		/// <summary>The block's definition in the drawing; when missing it is brought in from
		/// "&lt;add-in folder&gt;\&lt;name&gt;.dwg". Null when neither exists.</summary>
		public static ObjectId ImportBlock(Document doc, string name, ObjectId spaceId) => ImportBlock(doc, name, BlockFolder);

		/// <summary>The block-insert definition used in the block editor.</summary>
		public static ObjectId ImportBlock(Document doc, string name, bool blockEdit) => ImportBlock(doc, name, BlockFolder);

		private static ObjectId ImportBlock(Document doc, string name, string folder)
		{
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
				if (bt.Has(name))
				{
					ObjectId existing = bt[name];
					t.Commit();
					return existing;
				}
				t.Commit();
			}
			string file = Path.Combine(folder, name + ".dwg");
			if (!File.Exists(file))
			{
				return ObjectId.Null;
			}
			using (var source = new Database(false, true))
			{
				source.ReadDwgFile(file, FileShare.Read, true, "");
				return doc.Database.Insert(name, source, true);
			}
		}

		/// <summary>Inserts the named block (imported when missing) at the point on the layer, with
		/// its attributes filled from the tag/value pairs.</summary>
		public static ErrorStatus InsertWithAttributes(Document doc, string blockName, Point3d position, Scale3d scale, double rotation, string layer, params string[] tagValues) =>
			Insert(doc, blockName, position, scale, rotation, layer, tagValues).IsNull ? ErrorStatus.FileNotFound : ErrorStatus.OK;

		/// <summary>The inserted reference's id; null when the block can't be had.</summary>
		private static ObjectId Insert(Document doc, string blockName, Point3d position, Scale3d scale, double rotation, string layer, string[] tagValues)
		{
			ObjectId btrId = ImportBlock(doc, blockName, doc.Database.CurrentSpaceId);
			if (btrId.IsNull)
			{
				return ObjectId.Null;
			}
			if (!string.IsNullOrEmpty(layer))
			{
				EnsureLayer(doc, layer);
			}
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite);
				var br = new BlockReference(position, btrId) { ScaleFactors = scale, Rotation = rotation };
				space.AppendEntity(br);
				t.AddNewlyCreatedDBObject(br, true);
				if (!string.IsNullOrEmpty(layer))
				{
					br.Layer = layer;
				}
				var def = (BlockTableRecord)t.GetObject(btrId, OpenMode.ForRead);
				foreach (ObjectId id in def)
				{
					if (t.GetObject(id, OpenMode.ForRead) is AttributeDefinition ad)
					{
						var ar = new AttributeReference();
						ar.SetAttributeFromBlock(ad, br.BlockTransform);
						ar.Layer = br.Layer;
						for (int i = 0; i + 1 < tagValues.Length; i += 2)
						{
							if (string.Equals(tagValues[i], ad.Tag, StringComparison.OrdinalIgnoreCase))
							{
								ar.TextString = tagValues[i + 1] ?? "";
							}
						}
						br.AttributeCollection.AppendAttribute(ar);
						t.AddNewlyCreatedDBObject(ar, true);
					}
				}
				t.Commit();
				return br.ObjectId;
			}
		}

		/// <summary>Zooms the view onto the box from min to max, widened by the factor around its centre.</summary>
		public static void Zoom(Document doc, Point3d min, Point3d max, Point3d center, double factor)
		{
			var view = doc.Editor.GetCurrentView();
			view.CenterPoint = new Point2d((min.X + max.X) / 2, (min.Y + max.Y) / 2);
			view.Width = Math.Max(max.X - min.X, 1e-6) * factor;
			view.Height = Math.Max(max.Y - min.Y, 1e-6) * factor;
			doc.Editor.SetCurrentView(view);
		}

		/// <summary>Makes the layer of a placement key ready, drawn with the given linetype; returns its id.</summary>
		public static ObjectId InsertColumnBlk(Document doc, string placementKey, string lineType)
		{
			ObjectId id = EnsureLayer(doc, string.IsNullOrEmpty(placementKey) ? "0" : placementKey);
			if (!string.IsNullOrEmpty(lineType))
			{
				using (Transaction t = doc.TransactionManager.StartTransaction())
				{
					((LayerTableRecord)t.GetObject(id, OpenMode.ForWrite)).LinetypeName = lineType;
					t.Commit();
				}
			}
			return id;
		}

		/// <summary>A point object on the custom layer at the marker's position.</summary>
		public static BlockReference InsertBlockReference(Document doc, Point3d position, string layer)
		{
			ObjectId id = Insert(doc, "LocationPoint", position, new Scale3d(1), 0, layer, new string[0]);
			if (id.IsNull)
			{
				return null;
			}
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var br = (BlockReference)t.GetObject(id, OpenMode.ForRead);
				t.Commit();
				return br;
			}
		}
	}

	/// <summary>Inserts a location-point marker block.</summary>
	public static class LocationPointInserter
	{
		/// <summary>Inserts block "blockName" at the point: on layer "layer", with POINTNUMBER, DESCRIPTION,
		/// SYSTEM, SIZE, POINTROLE, SCHEME and NOTE filled from the remaining values.</summary>
		public static ErrorStatus InsertLocationPoint(string folder, string blockName, ref Point3d position, ref Scale3d scale,
			string layer, string pointNumber, string description, string system, string size, string role, string scheme, string note)
		{
			return BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, 0, layer,
				"POINTNUMBER", pointNumber, "DESCRIPTION", description, "SYSTEM", system, "SIZE", size,
				"POINTROLE", role, "SCHEME", scheme, "NOTE", note);
		}

		/// <summary>Inserts block "blockName" at the point turned by the rotation, on layer "layer" drawn with the
		/// linetype (empty keeps the layer's own), with POINTNUMBER, DESCRIPTION, SYSTEM, POINTROLE and NOTE filled.</summary>
		public static ErrorStatus InsertBlockReference(string folder, string blockName, ref Point3d position, ref Scale3d scale,
			string layer, string pointNumber, string description, double rotation, string system, string role, string linetype, string note)
		{
			BlockInserter.InsertColumnBlk(ActiveDocumentProvider.Get(), layer, linetype);
			return BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, rotation, layer,
				"POINTNUMBER", pointNumber, "DESCRIPTION", description, "SYSTEM", system, "POINTROLE", role, "NOTE", note);
		}
	}

	/// <summary>Inserts building-control-point marker blocks.</summary>
	public static partial class BlockCreator
	{
		/// <summary>Inserts block "blockName" at the point, turned by the angle (degrees), on the placement
		/// key's layer, with POINTNUMBER, NORTHING, EASTING, ELEVATION, DESCRIPTION and LEVEL filled.</summary>
		public static ErrorStatus UpdateBldgBlockObject(string folder, string blockName, ref Point3d position, ref Scale3d scale, string placementKey,
			string pointName, string northing, string easting, string elevation, string description, double angle, string level)
		{
			return BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, angle * Math.PI / 180.0, placementKey,
				"POINTNUMBER", pointName, "NORTHING", northing, "EASTING", easting, "ELEVATION", elevation, "DESCRIPTION", description, "LEVEL", level);
		}
	}
}
