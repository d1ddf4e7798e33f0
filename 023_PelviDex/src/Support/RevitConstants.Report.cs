using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    internal sealed partial class RevitConstants
    {
        /// <summary>The document's elements of a category (types included).</summary>
        public static List<Element> FindElementsOfCategory(Document doc, BuiltInCategory category) =>
            new FilteredElementCollector(doc).OfCategory(category).ToList();
    }
}
