using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	public static class DocumentExtensions
	{
		/// <summary>The document's pick-first selection; null when nothing is selected.</summary>
		public static SelectionSet GetPickSet(this Document doc) => SelectionProvider.GetPickFirstSet(doc);
	}
}
