using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	public static partial class BlockInserter
	{
		/// <summary>The objects selected before the command (pick-first set), else those the user selects; empty when cancelled.</summary>
		public static ObjectIdCollection GetSelectedIds(Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectImplied();
			if (r.Status != PromptStatus.OK || r.Value == null || r.Value.Count == 0)
			{
				r = doc.Editor.GetSelection();
			}
			return r.Status == PromptStatus.OK && r.Value != null ? new ObjectIdCollection(r.Value.GetObjectIds()) : new ObjectIdCollection();
		}

		/// <summary>The layer of that name, created when missing (layers belong to the drawing, not to a space).</summary>
		public static ObjectId CreateLayer(Document doc, string name, ObjectId spaceId) => EnsureLayer(doc, name);
	}
}
