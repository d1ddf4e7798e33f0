using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	/// <summary>Selections of the drawing's marker blocks.</summary>
	public static partial class SelectionProvider
	{
		/// <summary>Every block reference that carries attributes (the placed markers); null when there is none.</summary>
		public static SelectionSet SelectLocationPoints(Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectAll(new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT"), new TypedValue((int)DxfCode.HasSubentities, 1) }));
			return r.Status == PromptStatus.OK ? r.Value : null;
		}
	}
}
