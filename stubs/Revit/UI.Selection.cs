// Stand-in for the Revit UI selection (Autodesk.Revit.UI.Selection): picks are answered by the host's
// script (Answer), the current selection is kept per document.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4 }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        /// <summary>Where picks are answered: the prompt goes in, the answer line comes back (set by the host).</summary>
        public static Func<string, string> Answer = prompt => null;
        private readonly Document doc;
        private List<ElementId> current = new List<ElementId>();
        internal Selection(Document doc) { this.doc = doc; }

        public ICollection<ElementId> GetElementIds() => new List<ElementId>(current);
        public void SetElementIds(ICollection<ElementId> ids)
        {
            current = new List<ElementId>(ids);
            doc.Log("selection: " + string.Join(" ", current));
        }

        public Reference PickObject(ObjectType type, string prompt) => PickObject(type, null, prompt);
        public Reference PickObject(ObjectType type, ISelectionFilter filter, string prompt)
        {
            var refs = Pick(type, filter, prompt);
            if (refs.Count == 0) throw new Exceptions.OperationCanceledException();
            return refs[0];
        }
        public IList<Reference> PickObjects(ObjectType type, string prompt) => PickObjects(type, null, prompt);

        /// <summary>Answer: a point "x,y,z"; an empty line or *Cancel* cancels.</summary>
        public XYZ PickPoint(string prompt)
        {
            var line = Answer(prompt);
            if (line == null || line.Trim().Length == 0 || line.Trim() == "*Cancel*")
                throw new Exceptions.OperationCanceledException();
            var c = line.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new XYZ(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }
        public IList<Reference> PickObjects(ObjectType type, ISelectionFilter filter, string prompt) => Pick(type, filter, prompt);

        /// <summary>Answer: element ids separated by spaces ("1001 1002"); for a point on an element "id@x,y,z";
        /// an empty line or *Cancel* cancels. Elements the filter refuses are not picked.</summary>
        private List<Reference> Pick(ObjectType type, ISelectionFilter filter, string prompt)
        {
            var line = Answer(prompt);
            if (line == null || line.Trim().Length == 0 || line.Trim() == "*Cancel*")
                throw new Exceptions.OperationCanceledException();
            var refs = new List<Reference>();
            foreach (var word in line.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = word.Split('@');
                var e = long.TryParse(parts[0], out var id) ? doc.GetElement(new ElementId(id)) : null;
                if (e == null || (filter != null && !filter.AllowElement(e))) continue;
                var r = new Reference(e);
                if (parts.Length > 1)
                {
                    var c = parts[1].Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    r.GlobalPoint = new XYZ(c[0], c[1], c[2]);
                }
                else if (e.Location is LocationPoint lp)
                    r.GlobalPoint = lp.Point;
                if (filter == null || filter.AllowReference(r, r.GlobalPoint)) refs.Add(r);
            }
            return refs;
        }
    }
}
