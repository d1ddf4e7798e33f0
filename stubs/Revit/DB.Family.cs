// Stand-in for the Revit API family editing (Autodesk.Revit.DB.FamilyManager, FamilyParameter, FamilyType,
// ForgeTypeId/GroupTypeId/SpecTypeId) and the element filters (ElementFilter, ElementIsElementTypeFilter):
// a family document's parameters, their associations with nested elements' parameters, and formulas per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }
        public bool Equals(ForgeTypeId o) => o is object && o.TypeId == TypeId;
        public override bool Equals(object o) => Equals(o as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static partial class UnitTypeId
    {
        public static ForgeTypeId Feet { get; } = new ForgeTypeId("unit.feet");
        public static ForgeTypeId FeetFractionalInches { get; } = new ForgeTypeId("unit.feetFractionalInches");
        public static ForgeTypeId UsSurveyFeet { get; } = new ForgeTypeId("unit.usSurveyFeet");
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("unit.millimeters");
        public static ForgeTypeId Centimeters { get; } = new ForgeTypeId("unit.centimeters");
        public static ForgeTypeId Decimeters { get; } = new ForgeTypeId("unit.decimeters");
        public static ForgeTypeId Meters { get; } = new ForgeTypeId("unit.meters");
        public static ForgeTypeId MetersCentimeters { get; } = new ForgeTypeId("unit.metersCentimeters");
    }

    public partial class FormatOptions
    {
        private readonly ForgeTypeId unit;
        public FormatOptions(ForgeTypeId unit) { this.unit = unit; }
        public ForgeTypeId GetUnitTypeId() => unit;
    }

    /// <summary>The document's display units: lengths in one unit (feet unless the model says otherwise).</summary>
    public partial class Units
    {
        internal ForgeTypeId length = UnitTypeId.Feet;
        public FormatOptions GetFormatOptions(ForgeTypeId spec) => new FormatOptions(length);
        public void SetLengthUnit(ForgeTypeId unit) => length = unit;
    }

    public static partial class GroupTypeId
    {
        public static ForgeTypeId Text { get; } = new ForgeTypeId("group.text");
    }

    public static partial class SpecTypeId
    {
        public static ForgeTypeId Length { get; } = new ForgeTypeId("spec.length");
        public static partial class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("spec.string.text");
        }
    }

    public partial class FamilyParameter
    {
        internal readonly List<Parameter> associated = new List<Parameter>();
        internal FamilyParameter(string name, bool isInstance) { Definition = new Definition(name); IsInstance = isInstance; }
        public Definition Definition { get; }
        public bool IsInstance { get; }
        public ParameterSet AssociatedParameters => new ParameterSet(associated);
    }

    public partial class FamilyType
    {
        internal readonly Dictionary<string, string> formulas = new Dictionary<string, string>();
        internal FamilyType(string name) { Name = name; }
        public string Name { get; }
    }

    public partial class FamilyTypeSet : IEnumerable
    {
        private readonly List<FamilyType> types;
        internal FamilyTypeSet(List<FamilyType> types) { this.types = new List<FamilyType>(types); }
        public int Size => types.Count;
        public IEnumerator GetEnumerator() => types.GetEnumerator();
    }

    public partial class FamilyManager
    {
        private readonly Document doc;
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        private readonly List<FamilyType> types = new List<FamilyType>();
        internal FamilyManager(Document doc) { this.doc = doc; }

        public IList<FamilyParameter> GetParameters() => new List<FamilyParameter>(parameters);
        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyTypeSet Types => new FamilyTypeSet(types);
        public FamilyType CurrentType { get; set; }

        public FamilyParameter AddParameter(string name, ForgeTypeId group, ForgeTypeId spec, bool isInstance)
        {
            doc.CheckModifiable();
            if (get_Parameter(name) != null)
                throw new Exceptions.ApplicationException("A family parameter named " + name + " already exists.");
            var fp = new FamilyParameter(name, isInstance);
            parameters.Add(fp);
            doc.Log($"family parameter {name} added");
            doc.openTransaction.undo.Add(() => parameters.Remove(fp));
            return fp;
        }

        public void RemoveParameter(FamilyParameter fp)
        {
            doc.CheckModifiable();
            int at = parameters.IndexOf(fp);
            parameters.Remove(fp);
            doc.Log($"family parameter {fp.Definition.Name} removed");
            doc.openTransaction.undo.Add(() => parameters.Insert(at, fp));
        }

        /// <summary>Links the element's parameter to the family parameter; a null element parameter unlinks all of it.</summary>
        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter fp)
        {
            doc.CheckModifiable();
            var before = fp.associated.ToList();
            if (elementParameter == null)
                fp.associated.Clear();
            else if (!fp.associated.Contains(elementParameter))
                fp.associated.Add(elementParameter);
            doc.Log($"family parameter {fp.Definition.Name} linked to " +
                    (fp.associated.Count == 0 ? "nothing" : string.Join(", ", fp.associated.Select(p => $"{p.Element.Id}.{p.Definition.Name}"))));
            doc.openTransaction.undo.Add(() => { fp.associated.Clear(); fp.associated.AddRange(before); });
        }

        public void SetFormula(FamilyParameter fp, string formula)
        {
            doc.CheckModifiable();
            var type = CurrentType ?? throw new Exceptions.ApplicationException("The family has no current type.");
            type.formulas.TryGetValue(fp.Definition.Name, out var old);
            type.formulas[fp.Definition.Name] = formula;
            doc.Log($"type '{type.Name}': {fp.Definition.Name} = {formula}");
            doc.openTransaction.undo.Add(() => type.formulas[fp.Definition.Name] = old);
        }

        /// <summary>Model building: a family parameter linked to element parameters, and the family's types.</summary>
        public FamilyParameter Define(string name, IEnumerable<Parameter> linked)
        {
            var fp = new FamilyParameter(name, true);
            fp.associated.AddRange(linked);
            parameters.Add(fp);
            return fp;
        }
        public FamilyType DefineType(string name)
        {
            var t = new FamilyType(name);
            types.Add(t);
            CurrentType = CurrentType ?? t;
            return t;
        }
    }

    public partial class Document
    {
        private readonly Units units = new Units();
        public Units GetUnits() => units;
        private FamilyManager familyManager;
        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;
    }

    public abstract partial class ElementFilter
    {
        public abstract bool PassesFilter(Element e);
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        private readonly bool inverted;
        public ElementIsElementTypeFilter() : this(false) { }
        public ElementIsElementTypeFilter(bool inverted) { this.inverted = inverted; }
        public override bool PassesFilter(Element e) => (e is ElementType) != inverted;
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public override bool PassesFilter(Element e) => type.IsInstanceOfType(e);
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            items = items.Where(filter.PassesFilter).ToList();
            return this;
        }
        public IEnumerator<Element> GetElementIterator() => GetEnumerator();
    }
}
