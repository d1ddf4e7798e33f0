// Stand-in for the Revit API fabrication parts the point commands read: a part's item number, its
// content (the fabrication content definition, also read as the hanger type), service and a hanger's
// rod ends; changing an element's type.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class FabricationPart
    {
        public string ItemNumber { get; set; } = "";
        /// <summary>The fabrication content definition (model building).</summary>
        public string Content { get; set; } = "";
        /// <summary>The fabrication service the part belongs to (model building).</summary>
        public string Service { get; set; } = "";
        /// <summary>Where the hanger's rods end (model building).</summary>
        public List<XYZ> RodEnds { get; } = new List<XYZ>();
        public FabricationRodInfo GetRodInfo() => new FabricationRodInfo(RodEnds);
    }

    public partial class FabricationRodInfo
    {
        private readonly List<XYZ> ends;
        internal FabricationRodInfo(List<XYZ> ends) { this.ends = ends; }
        public int RodCount => ends.Count;
        public XYZ GetRodEndPosition(int rodIndex) => ends[rodIndex];
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>Gives the element another type of its kind (inside a transaction; logged).</summary>
        public ElementId ChangeTypeId(ElementId typeId)
        {
            Document.CheckModifiable();
            ElementId old = this.typeId;
            this.typeId = typeId;
            Document.Log($"{Id} '{Name}' type: {old} -> {typeId}");
            Document.openTransaction.undo.Add(() => this.typeId = old);
            return Id;
        }
    }
}
