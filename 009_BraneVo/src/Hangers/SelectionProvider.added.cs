using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	public static partial class SelectionProvider
	{
		/// <summary>The objects the user selects; null when the prompt is cancelled.</summary>
		public static SelectionSet Select(Document doc)
		{
			PromptSelectionResult r = doc.Editor.GetSelection();
			return r.Status == PromptStatus.OK ? r.Value : null;
		}
	}
}
