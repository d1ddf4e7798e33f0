// Stand-in for the Revit API the wall point command uses: transaction groups, failure options, parts
// made from a wall's layers (PartUtils), projecting onto a curve, rotating a placed element, and the
// parameter filter rules (ElementParameterFilter) by type name or type id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Groups the transactions made between Start and Assimilate (one undo step; logged).</summary>
    public partial class TransactionGroup : IDisposable
    {
        private readonly Document doc;
        private string name;
        public TransactionGroup(Document doc) { this.doc = doc; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public TransactionStatus Start(string groupName)
        {
            name = groupName;
            doc.Log($"transaction group '{name}' started");
            return Status = TransactionStatus.Started;
        }
        public TransactionStatus Assimilate()
        {
            doc.Log($"transaction group '{name}' assimilated");
            return Status = TransactionStatus.Committed;
        }
        public void Dispose() { }
    }

    public partial class FailureHandlingOptions
    {
        public bool ClearAfterRollback { get; private set; }
        public FailureHandlingOptions SetClearAfterRollback(bool clear) { ClearAfterRollback = clear; return this; }
    }

    public partial class Transaction
    {
        public FailureHandlingOptions GetFailureHandlingOptions() => new FailureHandlingOptions();
        public TransactionStatus RollBack(FailureHandlingOptions options) => RollBack();
    }

    public partial class Part
    {
        /// <summary>The element the part was made from.</summary>
        public ElementId OriginalId { get; internal set; } = ElementId.InvalidElementId;
    }

    /// <summary>Parts: one per layer of a basic wall, carrying the layer's material, function and width.</summary>
    public static partial class PartUtils
    {
        public static void CreateParts(Document doc, ICollection<ElementId> hostIds)
        {
            doc.CheckModifiable();
            foreach (ElementId id in hostIds)
            {
                CompoundStructure cs = (doc.GetElement(id) as Wall)?.WallType.GetCompoundStructure()
                    ?? throw new Exceptions.ApplicationException("Parts cannot be made from this element.");
                foreach (CompoundStructureLayer layer in cs.GetLayers())
                {
                    var part = doc.Add(new Part(doc) { OriginalId = id, Name = "Part", Category = new Category(BuiltInCategory.OST_Parts, "Parts") });
                    part.AddParameter("Material", StorageType.ElementId, layer.MaterialId, readOnly: true);
                    part.AddParameter("Layer", StorageType.String, layer.Function == MaterialFunctionAssignment.Structure ? "Core" : layer.Function.ToString(), readOnly: true);
                    part.AddParameter("Thickness", StorageType.Double, layer.Width, readOnly: true);
                }
            }
        }
        public static bool HasAssociatedParts(Document doc, ElementId hostId) => GetAssociatedParts(doc, hostId, true, true).Count > 0;
        public static ICollection<ElementId> GetAssociatedParts(Document doc, ElementId hostId, bool includePartsWithAssociatedParts, bool includeAllChildren) =>
            doc.AllElements.OfType<Part>().Where(p => p.OriginalId == hostId).Select(p => p.Id).ToList();
    }

    public partial class PlanarFace
    {
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
    }

    public partial class Location
    {
        /// <summary>Turns a placed point about the axis by the angle (radians, right hand); other locations do not turn.</summary>
        public bool Rotate(Line axis, double angle)
        {
            if (!(this is LocationPoint lp))
                return false;
            XYZ o = axis.GetEndPoint(0), k = axis.Direction, v = lp.Point - o;
            // Rodrigues' rotation of v about k
            XYZ r = v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            lp.Point = o + r;
            lp.Rotation += angle;
            return true;
        }
    }

    public partial class ElementId
    {
        public ElementId(BuiltInParameter p) { Value = (long)p; }
    }

    public partial class ParameterValueProvider
    {
        private readonly BuiltInParameter parameter;
        public ParameterValueProvider(ElementId parameterId) { parameter = (BuiltInParameter)parameterId.Value; }
        internal Parameter Of(Element e) => e.get_Parameter(parameter);
    }

    public abstract partial class FilterStringRuleEvaluator { internal abstract bool Test(string value, string rule); }
    public partial class FilterStringEquals : FilterStringRuleEvaluator { internal override bool Test(string value, string rule) => value == rule; }
    public abstract partial class FilterNumericRuleEvaluator { internal abstract bool Test(long value, long rule); }
    public partial class FilterNumericEquals : FilterNumericRuleEvaluator { internal override bool Test(long value, long rule) => value == rule; }

    public abstract partial class FilterRule { internal abstract bool Passes(Element e); }

    public partial class FilterStringRule : FilterRule
    {
        private readonly ParameterValueProvider provider; private readonly FilterStringRuleEvaluator evaluator; private readonly string value;
        public FilterStringRule(ParameterValueProvider provider, FilterStringRuleEvaluator evaluator, string value) { this.provider = provider; this.evaluator = evaluator; this.value = value; }
        internal override bool Passes(Element e) => provider.Of(e) is Parameter p && evaluator.Test(p.AsString() ?? p.AsValueString(), value);
    }

    public partial class FilterElementIdRule : FilterRule
    {
        private readonly ParameterValueProvider provider; private readonly FilterNumericRuleEvaluator evaluator; private readonly ElementId value;
        public FilterElementIdRule(ParameterValueProvider provider, FilterNumericRuleEvaluator evaluator, ElementId value) { this.provider = provider; this.evaluator = evaluator; this.value = value; }
        internal override bool Passes(Element e) => provider.Of(e) is Parameter p && evaluator.Test(p.AsElementId().Value, value.Value);
    }

    public partial class ElementParameterFilter : ElementFilter
    {
        private readonly FilterRule rule;
        public ElementParameterFilter(FilterRule rule) { this.rule = rule; }
        public override bool PassesFilter(Element e) => rule.Passes(e);
    }

    public partial class Element
    {
        /// <summary>The type name (of a type: its own name) and the type id, as built-in parameters.</summary>
        internal Parameter TypeValue(BuiltInParameter bip)
        {
            if (bip == BuiltInParameter.ALL_MODEL_TYPE_NAME)
                return new Parameter(this, "Type Name", StorageType.String, this is ElementType ? Name : Document.GetElement(GetTypeId())?.Name) { BuiltIn = bip, IsReadOnly = true };
            if (bip == BuiltInParameter.ELEM_TYPE_PARAM)
                return new Parameter(this, "Type", StorageType.ElementId, GetTypeId()) { BuiltIn = bip, IsReadOnly = true };
            // a part's layer function and width
            if (bip == BuiltInParameter.FUNCTION_PARAM && this is Part)
                return LookupParameter("Layer");
            if (bip == BuiltInParameter.WALL_ATTR_WIDTH_PARAM && this is Part)
                return LookupParameter("Thickness");
            return null;
        }
    }
}
