using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	/// <summary>Selections of the drawing's block references.</summary>
	public static partial class SelectionProvider
	{
		/// <summary>Every block reference that carries attributes (the placed markers); null when there is none.</summary>
		public static SelectionSet SelectLocationPoints(Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectAll(new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT"), new TypedValue((int)DxfCode.HasSubentities, 1) }));
			return r.Status == PromptStatus.OK ? r.Value : null;
		}

		/// <summary>Every block reference of the drawing; null when there is none.</summary>
		public static SelectionSet GetSelectionSet(Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectAll(new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT") }));
			return r.Status == PromptStatus.OK ? r.Value : null;
		}

		/// <summary>The objects selected before the command started (the pick-first set); null when none.</summary>
		public static SelectionSet GetPickFirstSet(Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectImplied();
			return r.Status == PromptStatus.OK ? r.Value : null;
		}

		/// <summary>The objects the user selects; null when the prompt is cancelled.</summary>
		public static SelectionSet Select(Document doc)
		{
			PromptSelectionResult r = doc.Editor.GetSelection();
			return r.Status == PromptStatus.OK ? r.Value : null;
		}
	}
}
