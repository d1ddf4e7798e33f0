// Stand-in for the Revit API element collector (Autodesk.Revit.DB.FilteredElementCollector): filters the
// document's element table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> items;
        public FilteredElementCollector(Document doc) { items = doc.AllElements.ToList(); }
        /// <summary>The elements visible in the view: every element but element types and views (one model space).</summary>
        public FilteredElementCollector(Document doc, ElementId viewId)
        {
            items = doc.AllElements.Where(e => !(e is ElementType) && !(e is View) && !(e is Family)).ToList();
        }
        public FilteredElementCollector OfCategory(BuiltInCategory c)
        {
            items = items.Where(e => e.Category != null && e.Category.Id.Value == (long)c);
            return this;
        }
        public FilteredElementCollector OfClass(Type t)
        {
            items = items.Where(e => t.IsInstanceOfType(e));
            return this;
        }
        public FilteredElementCollector WhereElementIsNotElementType()
        {
            items = items.Where(e => !(e is ElementType));
            return this;
        }
        public FilteredElementCollector WhereElementIsElementType()
        {
            items = items.Where(e => e is ElementType);
            return this;
        }
        public IList<Element> ToElements() => items.ToList();
        public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
