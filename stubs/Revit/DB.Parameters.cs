// Stand-in for the Revit API parameters (Autodesk.Revit.DB.Parameter, Definition, ParameterSet,
// StorageType): a typed value on its element; Set needs an open transaction and is logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    public partial class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public partial class Parameter
    {
        internal object value;
        internal Parameter(Element e, string name, StorageType st, object v)
        {
            Element = e;
            Definition = new Definition(name);
            StorageType = st;
            value = v;
        }
        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsShared { get; internal set; }
        public bool IsReadOnly { get; internal set; }
        public BuiltInParameter BuiltIn { get; internal set; } = BuiltInParameter.INVALID;
        public bool HasValue => value != null;
        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public double AsDouble() => StorageType == StorageType.Double && value != null ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : 0;
        public int AsInteger() => StorageType == StorageType.Integer && value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (value as ElementId ?? ElementId.InvalidElementId) : ElementId.InvalidElementId;
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double: return AsDouble().ToString(CultureInfo.InvariantCulture);
                case StorageType.Integer: return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId: return Element.Document.GetElement(AsElementId())?.Name;
                default: return AsString();
            }
        }
        public bool Set(string v) => StorageType == StorageType.String && Assign(v);
        public bool Set(double v) => StorageType == StorageType.Double && Assign(v);
        public bool Set(int v) => StorageType == StorageType.Integer ? Assign(v) : StorageType == StorageType.Double && Assign((double)v);
        public bool Set(ElementId v) => StorageType == StorageType.ElementId && Assign(v);

        private bool Assign(object v)
        {
            if (IsReadOnly) return false;
            var doc = Element.Document;
            doc.CheckModifiable();
            var old = value;
            value = v;
            doc.Log($"{Element.Id} '{Element.Name}' {Definition.Name}: {Show(old)} -> {Show(v)}");
            doc.openTransaction.undo.Add(() => value = old);
            return true;
        }
        private static string Show(object v) => v == null ? "(none)" : Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    public partial class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> items;
        internal ParameterSet(List<Parameter> items) { this.items = new List<Parameter>(items); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The element's parameters by name.</summary>
    public partial class ParameterMap
    {
        private readonly List<Parameter> items;
        internal ParameterMap(List<Parameter> items) { this.items = items; }
        public int Size => items.Count;
        public bool Contains(string name) => get_Item(name) != null;
        public Parameter get_Item(string name) => items.Find(p => p.Definition.Name == name);
    }
}
