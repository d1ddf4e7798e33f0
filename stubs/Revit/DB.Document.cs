// Stand-in for the Revit API document (Autodesk.Revit.DB.Document, Autodesk.Revit.Creation.Document):
// an in-memory element table. Changes made inside a transaction are logged (Changes) and undone on
// RollBack; a change outside a started transaction throws, as Revit does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private long nextId = 1000;
        internal readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
        internal Transaction openTransaction;

        public Document(string title, bool isFamily = false)
        {
            Title = title;
            IsFamilyDocument = isFamily;
            Create = new Creation.Document(this);
        }
        public string Title { get; set; }
        public string PathName { get; set; } = "";
        public bool IsFamilyDocument { get; }
        public View ActiveView { get; set; }
        public ProjectLocation ActiveProjectLocation { get; set; }
        public ApplicationServices.Application Application { get; set; }
        public Creation.Document Create { get; }
        /// <summary>What the document's transactions changed, one line each (read by the host).</summary>
        public List<string> Changes { get; } = new List<string>();

        internal ElementId NextId() => new ElementId(nextId++);
        /// <summary>The id the next new element gets (the host keeps the model file's ids).</summary>
        public void SetNextId(long id) => nextId = id;
        public IEnumerable<Element> AllElements => elements.Values;

        /// <summary>Adds an element to the table (model building, or creation inside a transaction).</summary>
        public T Add<T>(T e) where T : Element
        {
            elements[e.Id.Value] = e;
            if (openTransaction != null)
            {
                Log($"added {e.GetType().Name} {e.Id} '{e.Name}'" + (e.Location is LocationPoint lp ? " at " + lp.Point : ""));
                openTransaction.undo.Add(() => elements.Remove(e.Id.Value));
            }
            return e;
        }
        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element ElementById(ElementId id) => GetElement(id);
        public Element GetElement(Reference r) => r == null ? null : GetElement(r.ElementId);
        public ICollection<ElementId> Delete(ElementId id) => Delete(new List<ElementId> { id });
        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            CheckModifiable();
            var gone = new List<ElementId>();
            foreach (var id in ids)
            {
                if (!elements.TryGetValue(id.Value, out var e)) continue;
                elements.Remove(id.Value);
                gone.Add(id);
                Log($"deleted {e.GetType().Name} {id} '{e.Name}'");
                openTransaction.undo.Add(() => elements[id.Value] = e);
            }
            return gone;
        }
        public void Regenerate() { }
        /// <summary>Saves the document (kept in memory here: the save is logged).</summary>
        public void Save() => Log($"document '{Title}' saved");

        internal void CheckModifiable()
        {
            if (openTransaction == null)
                throw new Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }
        internal void Log(string line) => Changes.Add(line);

        /// <summary>Exports the given views as DXF: one POINT per element placed at a point in the document.</summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DXFExportOptions options)
        {
            var path = Path.Combine(folder, name + ".dxf");
            using (var w = new StreamWriter(path))
            {
                w.WriteLine("0\nSECTION\n2\nENTITIES");
                foreach (var e in elements.Values)
                    if (e.Location is LocationPoint lp)
                        w.WriteLine(string.Format(CultureInfo.InvariantCulture, "0\nPOINT\n8\n{0}\n10\n{1}\n20\n{2}\n30\n{3}", e.Name, lp.Point.X, lp.Point.Y, lp.Point.Z));
                w.WriteLine("0\nENDSEC\n0\nEOF");
            }
            return true;
        }
    }

    public partial class DXFExportOptions { }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0 }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        private readonly DB.Document doc;
        internal Document(DB.Document doc) { this.doc = doc; }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType)
        {
            doc.CheckModifiable();
            return doc.Add(new FamilyInstance(doc, symbol) { Location = new LocationPoint(location) });
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message) { }
    }
    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message = "The user aborted the pick operation.") : base(message) { }
    }
    public class ModificationOutsideTransactionException : ApplicationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
    public class ArgumentsInconsistentException : ApplicationException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
}
