// Stand-in for the Revit API element kinds the add-in's filters and tools test for (walls, floors,
// parts, rooms, grids, model curves, MEP and fabrication parts), the graphics overrides of a view and
// AdaptiveComponentInstanceUtils. They are plain elements of the in-memory document.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public partial class WallType : ElementType
    {
        public WallType(Document doc) : base(doc) { }
        public WallKind Kind { get; set; } = WallKind.Basic;
        public double Width { get; set; }
        /// <summary>The layers from the exterior side (model building).</summary>
        public List<CompoundStructureLayer> Layers { get; } = new List<CompoundStructureLayer>();
        public CompoundStructure GetCompoundStructure() => Kind == WallKind.Basic ? new CompoundStructure(Layers) : null;
    }

    public enum MaterialFunctionAssignment { None = 0, Structure = 1, Substrate = 2, Insulation = 3, Finish1 = 4, Finish2 = 5, Membrane = 100, StructuralDeck = 200 }

    public partial class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width; Function = function; MaterialId = materialId;
        }
        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; }
    }

    public partial class CompoundStructure
    {
        private readonly List<CompoundStructureLayer> layers;
        internal CompoundStructure(List<CompoundStructureLayer> layers) { this.layers = layers; }
        public IList<CompoundStructureLayer> GetLayers() => new List<CompoundStructureLayer>(layers);
        public int LayerCount => layers.Count;
    }

    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

    /// <summary>Options for reading an element's geometry.</summary>
    public partial class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
    }

    public partial class Wall : Element
    {
        public Wall(Document doc, WallType type) : base(doc) { WallType = type; typeId = type.Id; }
        public WallType WallType { get; }
    }

    public partial class WallFoundation : Element { public WallFoundation(Document doc) : base(doc) { } }

    public partial class FloorType : ElementType { public FloorType(Document doc) : base(doc) { } }

    public partial class CeilingAndFloor : Element { public CeilingAndFloor(Document doc) : base(doc) { } }

    public partial class Floor : CeilingAndFloor
    {
        public Floor(Document doc, FloorType type) : base(doc) { FloorType = type; typeId = type.Id; }
        public FloorType FloorType { get; }
    }

    public partial class Part : Element { public Part(Document doc) : base(doc) { } }

    public partial class Grid : Element
    {
        public Grid(Document doc, Curve curve) : base(doc) { Curve = curve; }
        public Curve Curve { get; }
    }

    public partial class CurveElement : Element { public CurveElement(Document doc) : base(doc) { } }
    public partial class ModelCurve : CurveElement { public ModelCurve(Document doc) : base(doc) { } }
    public partial class ModelLine : ModelCurve { public ModelLine(Document doc) : base(doc) { } }
    public partial class ModelArc : ModelCurve { public ModelArc(Document doc) : base(doc) { } }
    public partial class ModelEllipse : ModelCurve { public ModelEllipse(Document doc) : base(doc) { } }
    public partial class ModelNurbSpline : ModelCurve { public ModelNurbSpline(Document doc) : base(doc) { } }

    public partial class MEPCurve : Element { public MEPCurve(Document doc) : base(doc) { } }

    public partial class FabricationPart : Element
    {
        public FabricationPart(Document doc) : base(doc) { }
        public bool Straight { get; set; }
        public bool Hanger { get; set; }
        public bool IsAStraight() => Straight;
        public bool IsAHanger() => Hanger;
    }

    public partial class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public override string ToString() => $"RGB {Red} {Green} {Blue}";
    }

    public partial class FillPattern
    {
        public FillPattern(string name, bool solid) { Name = name; IsSolidFill = solid; }
        public string Name { get; }
        public bool IsSolidFill { get; }
    }

    public partial class FillPatternElement : Element
    {
        public FillPatternElement(Document doc, FillPattern pattern) : base(doc) { Name = pattern.Name; pattern_ = pattern; }
        private readonly FillPattern pattern_;
        public FillPattern GetFillPattern() => pattern_;
    }

    public enum TemporaryViewMode { TemporaryHideIsolate = 1, RevealHiddenElements = 2 }

    public partial class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; }
        public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public Color SurfaceForegroundPatternColor { get; private set; }
        public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { SurfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) { SurfaceForegroundPatternColor = c; return this; }
    }

    public partial class View
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private readonly HashSet<ElementId> hidden = new HashSet<ElementId>();
        public OverrideGraphicSettings GetElementOverrides(ElementId id) =>
            overrides.TryGetValue(id, out var o) ? o : new OverrideGraphicSettings();
        public void SetElementOverrides(ElementId id, OverrideGraphicSettings o)
        {
            Document.CheckModifiable();
            overrides[id] = o;
            Document.Log($"view '{Name}' overrides {id}: line colour {o.ProjectionLineColor}, pattern {o.SurfaceForegroundPatternId}");
        }
        private readonly HashSet<ElementId> temporary = new HashSet<ElementId>();
        public void HideElementsTemporary(ICollection<ElementId> ids)
        {
            foreach (var id in ids) { hidden.Add(id); temporary.Add(id); }
            Document.Log($"view '{Name}' hides {string.Join(",", ids)} for now");
        }
        public void HideElements(ICollection<ElementId> ids)
        {
            Document.CheckModifiable();
            foreach (var id in ids) hidden.Add(id);
            Document.Log($"view '{Name}' hides {string.Join(",", ids)}");
        }
        public bool IsInTemporaryViewMode(TemporaryViewMode mode) => mode == TemporaryViewMode.TemporaryHideIsolate && temporary.Count > 0;
        public void DisableTemporaryViewMode(TemporaryViewMode mode)
        {
            foreach (var id in temporary) hidden.Remove(id);
            temporary.Clear();
        }
        public void UnhideElements(ICollection<ElementId> ids)
        {
            foreach (var id in ids) { hidden.Remove(id); temporary.Remove(id); }
            Document.Log($"view '{Name}' shows {string.Join(",", ids)}");
        }
        public bool IsHidden(ElementId id) => hidden.Contains(id);
    }

    public partial class Family
    {
        /// <summary>Whether the family is an adaptive component (model building).</summary>
        public bool IsAdaptive { get; set; }
    }

    public static partial class AdaptiveComponentInstanceUtils
    {
        public static bool IsAdaptiveComponentInstance(FamilyInstance fi) => fi?.Symbol.Family.IsAdaptive == true;
    }

    public partial class Element
    {
        public bool IsHidden(View view) => view.IsHidden(Id);
    }

    public partial class Document
    {
        /// <summary>The phases of the project, in order.</summary>
        public IEnumerable<Phase> Phases => elements.Values.OfType<Phase>().ToList();

        /// <summary>Saves the document's settings; nothing is kept apart from the document here.</summary>
        public void SaveConfig() { }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : SpatialElement { public Room(Document doc) : base(doc) { } }
}

namespace Autodesk.Revit.DB
{
    public partial class SpatialElement : Element { public SpatialElement(Document doc) : base(doc) { } }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : MEPCurve { public Pipe(Document doc) : base(doc) { } }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Duct : MEPCurve { public Duct(Document doc) : base(doc) { } }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class Conduit : MEPCurve { public Conduit(Document doc) : base(doc) { } }
    public partial class ConduitRun : Element { public ConduitRun(Document doc) : base(doc) { } }
    public partial class CableTray : MEPCurve { public CableTray(Document doc) : base(doc) { } }
}

namespace Autodesk.Revit.DB.Fabrication
{
    /// <summary>Namespace of the fabrication services (the add-in names it; FabricationPart is in DB).</summary>
    public static partial class FabricationNamespace { }
}
