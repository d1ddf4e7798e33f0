using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	public static class DocumentExtensions
	{
		/// <summary>The document's pick-first selection; null when nothing is selected.</summary>
		public static SelectionSet GetPickSet(this Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectImplied();
			return r.Status == PromptStatus.OK ? r.Value : null;
		}
	}

	public static class SharedInstance390
	{
		public static SelectionSet GetPickfirstSelection(Document doc) => doc.GetPickSet();
	}
}
