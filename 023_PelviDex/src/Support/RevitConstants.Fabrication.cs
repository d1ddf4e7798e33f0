using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>The fabrication parts of the model and their placement (the fabrication point commands).</summary>
    internal sealed partial class RevitConstants
    {
        public static List<Element> GetFabricationElements(Document doc, bool curViewOnly, bool hangersOnly) =>
            (curViewOnly && doc.ActiveView != null ? new FilteredElementCollector(doc, doc.ActiveView.Id) : new FilteredElementCollector(doc))
                .OfClass(typeof(FabricationPart)).Where(e => !hangersOnly || ((FabricationPart)e).IsAHanger()).ToList();

        public static XYZ GetElementXYZ(Element e) => GetRevitElementLocation(e.Location);

        /// <summary>A part's placement: a move to its location.</summary>
        public static Transform GetPartTransform(Element part) => Transform.CreateTranslation(GetElementXYZ(part));

        /// <summary>The fabrication hangers of the model.</summary>
        public static List<Element> GetElements(Document doc) => GetFabricationElements(doc, false, true);
    }
}
