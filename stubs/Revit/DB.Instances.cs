// Stand-in for the Revit API members of family instances the point commands read: the built-in
// "Family and Type" parameter, a family's types, and a view's temporary isolation (every other
// model element hidden until DisableTemporaryViewMode).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>A built-in parameter worked out from the element (read-only), or null.</summary>
        internal Parameter BuiltInValue(BuiltInParameter bip)
        {
            if (bip == BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM && this is FamilyInstance fi)
                return new Parameter(this, "Family and Type", StorageType.String, fi.Symbol.Family.Name + ": " + fi.Symbol.Name) { BuiltIn = bip, IsReadOnly = true };
            return null;
        }
    }

    public partial class Family
    {
        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.AllElements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public partial class View
    {
        public void IsolateElementsTemporary(ICollection<ElementId> ids)
        {
            foreach (var e in Document.AllElements.Where(e => !(e is ElementType) && !(e is View) && !(e is Family) && !ids.Contains(e.Id)))
            {
                hidden.Add(e.Id);
                temporary.Add(e.Id);
            }
            Document.Log($"view '{Name}' isolates {string.Join(",", ids)} for now");
        }
    }
}
