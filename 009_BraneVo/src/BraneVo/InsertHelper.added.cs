using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Hangers;

namespace BraneVo
{
	public static class InsertHelper
	{
		/// <summary>The layer for reference markers; a new one is created locked, with the description given.</summary>
		public static ObjectId createRefGeoLayer_AndLockIfNone(Document doc, string name, string description)
		{
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var lt = (LayerTable)t.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
				bool had = lt.Has(name);
				t.Commit();
				if (had) return BlockInserter.EnsureLayer(doc, name);
			}
			ObjectId id = BlockInserter.EnsureLayer(doc, name);
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var layer = (LayerTableRecord)t.GetObject(id, OpenMode.ForWrite);
				layer.IsLocked = true;
				layer.Description = description;
				t.Commit();
			}
			return id;
		}
	}
}
