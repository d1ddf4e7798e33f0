// Stand-in for Autodesk.Navisworks.Api.Application: the host's one active document.
using System;

namespace Autodesk.Navisworks.Api
{
    public static partial class Application
    {
        private static Document activeDocument = new Document();

        public static Document ActiveDocument
        {
            get { return activeDocument; }
        }

        public static event EventHandler<EventArgs> ActiveDocumentChanged;

        /// <summary>Makes doc the active document (the host does this when it opens a model file).</summary>
        public static void SetActiveDocument(Document doc)
        {
            activeDocument = doc;
            ActiveDocumentChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
