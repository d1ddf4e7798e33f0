using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>The fabrication parts of the model (CmdAddFabricationHangerPts).</summary>
    internal sealed partial class RevitConstants
    {
        public static List<Element> GetFabricationElements(Document doc, bool curViewOnly, bool hangersOnly) =>
            (curViewOnly && doc.ActiveView != null ? new FilteredElementCollector(doc, doc.ActiveView.Id) : new FilteredElementCollector(doc))
                .OfClass(typeof(FabricationPart)).Where(e => !hangersOnly || ((FabricationPart)e).IsAHanger()).ToList();

        /// <summary>The fabrication hangers of the model.</summary>
        public static List<Element> GetElements(Document doc) => GetFabricationElements(doc, false, true);
    }
}
