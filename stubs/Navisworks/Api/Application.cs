// Stand-in for Autodesk.Navisworks.Api.Application: the host's one active document.
namespace Autodesk.Navisworks.Api
{
    public static partial class Application
    {
        private static Document activeDocument = new Document();

        public static Document ActiveDocument
        {
            get { return activeDocument; }
        }

        /// <summary>Makes doc the active document (the host does this when it opens a model file).</summary>
        public static void SetActiveDocument(Document doc)
        {
            activeDocument = doc;
        }
    }
}
