using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	/// <summary>Inserts point marker blocks into the document's current space.</summary>
	public static class DocumentInsertExtensions
	{
		/// <summary>Inserts block "blockName" at the point on the layer, with POINTNUMBER, TYPE, DESCRIPTION, LAYER,
		/// POINTROLE and OBJECT filled; the attribute text gets the height when it is above 0.</summary>
		public static ErrorStatus InsertBldConPtBlock(this Document doc, string folder, string blockName, ref Point3d position, ref Scale3d scale,
			string layer, string pointString, string pointType, string description, double textHeight, string layerAtt, string role, string obj)
		{
			ErrorStatus es = BlockInserter.InsertWithAttributes(doc, blockName, position, scale, 0, layer,
				"POINTNUMBER", pointString, "TYPE", pointType, "DESCRIPTION", description, "LAYER", layerAtt, "POINTROLE", role, "OBJECT", obj);
			if (es != ErrorStatus.OK || textHeight <= 0) return es;
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				BlockReference inserted = null;
				foreach (ObjectId id in (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead))
				{
					inserted = t.GetObject(id, OpenMode.ForRead) as BlockReference ?? inserted;
				}
				foreach (ObjectId a in inserted.AttributeCollection)
				{
					((AttributeReference)t.GetObject(a, OpenMode.ForWrite)).Height = textHeight;
				}
				t.Commit();
			}
			return es;
		}
	}
}
