using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Model
{
	public static class PromptUtils
	{
		public static SelectionFilter CreateSelectionFilter(TypedValue[] values) => new SelectionFilter(values);

		/// <summary>The entities of the given space that pass the filter; null when there are none.</summary>
		public static SelectionSet SelectEntities(ObjectId spaceId, SelectionFilter filter)
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			PromptSelectionResult all = doc.Editor.SelectAll(filter);
			if (all.Status != PromptStatus.OK) return null;
			ObjectId[] inSpace;
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				inSpace = all.Value.GetObjectIds().Where(id => ((Entity)t.GetObject(id, OpenMode.ForRead)).OwnerId == spaceId).ToArray();
				t.Commit();
			}
			return inSpace.Length == 0 ? null : SelectionSet.FromObjectIds(inSpace);
		}
	}

	public static class DbUtils
	{
		public static ObjectId GetCurrentSpaceR(Document doc) => doc.Database.CurrentSpaceId;

		public static BlockReference CreateBlockRefWithDefaultLayer(Point3d position, ObjectId blockId) => new BlockReference(position, blockId);
	}

	public static class AttributeReferenceExtensions
	{
		/// <summary>The text before the attribute's trailing number.</summary>
		public static string GetPointPrefix(this AttributeReference attRef) => LocationPoint.ParsePointString(attRef.TextString)[0];
	}
}
