using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using DRADATOR;
using DRADATOR.Model;
using DRADATOR.Presenter;

namespace Hangers
{
	public sealed partial class PointEntry
	{
		/// <summary>Renumbers the location points with the choices the numbering dialog stored in the drawing (start number,
		/// corner to number from, system): the pick-first set when isSelected, else every point; blocks that are
		/// not visible only when isHidden.</summary>
		public void NumbPointsHDandEP()
		{
			Document doc = settings.ActiveDocument;
			SelectionSet ss = isSelected ? SelectionProvider.GetPickFirstSet(doc) : LocationPoint.GetBlocks(doc);
			if (ss == null) return;
			ObjectId[] ids;
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				ids = ss.GetObjectIds().Where(id => isHidden || !(t.GetObject(id, OpenMode.ForRead) is Entity e) || e.Visible).ToArray();
				t.Commit();
			}
			var ints = blockData.ReadIntValues();
			var texts = blockData.ReadStringValues();
			int start = ints.TryGetValue(BlockDataReader.NumberStartKey, out int s) ? s : 1;
			var corner = ints.TryGetValue(BlockDataReader.NumberCornerKey, out int c) ? (PipeStatusKind)c : PipeStatusKind.LowerLeft;
			var sorter = new SortPoints(start, corner);
			MEPsystem sys = texts.TryGetValue(BlockDataReader.NumberSystemKey, out string name) && Enum.TryParse(name, out MEPsystem m) ? m : MEPsystem.NONE;
			sorter.SortPointsFromBlocks(doc, SelectionSet.FromObjectIds(ids), sys);
		}
	}
}
