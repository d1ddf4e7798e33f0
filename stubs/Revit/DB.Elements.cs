// Stand-in for the Revit API element classes (Autodesk.Revit.DB): ElementId, Element, Category, the
// family classes, Level, View, Reference, ElementSet and the built-in enums the add-in names.
// Every element lives in its Document's in-memory table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory : long
    {
        INVALID = -1,
        OST_GenericModel = -2000151,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_Lines = -2000051,
        OST_Grids = -2000220,
        OST_Rooms = -2000160,
        OST_RvtLinks = -2001352,
        OST_PipeCurves = -2008044,
        OST_DuctCurves = -2008000,
        OST_Conduit = -2008132,
        OST_CableTray = -2008130,
        OST_SpotCoordinates = -2000263,
        OST_SpotElevations = -2000264,
        OST_Phases = -2000283,
        OST_Ceilings = -2000038,
        OST_StructuralFoundation = -2001300,
        OST_Parts = -2002000,
        OST_ConduitRun = -2008133,
        OST_FabricationDuctwork = -2008193,
        OST_FabricationPipework = -2008208,
        OST_FabricationContainment = -2008209,
        OST_FabricationHangers = -2008203,
        OST_FabricationPart = -2008211,
    }

    public enum BuiltInParameter : long
    {
        INVALID = -1,
        ALL_MODEL_TYPE_NAME = -1002002,
        ELEM_TYPE_PARAM = -1002052,
        ELEM_FAMILY_AND_TYPE_PARAM = -1002051,
        ALL_MODEL_INSTANCE_COMMENTS = -1010106,
        DPART_ORIGINAL_CATEGORY = -1152383,
        DPART_ORIGINAL_FAMILY = -1152384,
        DPART_ORIGINAL_TYPE = -1152385,
        DPART_MATERIAL_ID_PARAM = -1152370,
        FABRICATION_CONTENTDEFINITION_NAME = -1140917,
        VIEWER_BOUND_ACTIVE = -1006966,
        SPOT_COORDINATE_ELEVATION = -1006204,
        SPOT_COORDINATE_NORTHING = -1006203,
        SPOT_ELEV_DIMENSION_TEXT = -1006190,
        FABRICATION_SERVICE_NAME = -1140101,
        RBS_OFFSET_PARAM = -1114001,
        RBS_PIPE_DIAMETER_PARAM = -1140235,
        RBS_PIPE_OUTER_DIAMETER = -1140237,
        RBS_CONDUIT_DIAMETER_PARAM = -1140254,
        FUNCTION_PARAM = -1001330,
        WALL_ATTR_WIDTH_PARAM = -1001000,
        RBS_START_LEVEL_PARAM = -1114000,
    }

    public partial class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInCategory c) { Value = (long)c; }
        public long Value { get; }
        public static ElementId InvalidElementId => new ElementId(-1);
        public bool Equals(ElementId o) => o is object && o.Value == Value;
        public override bool Equals(object o) => Equals(o as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId o) => Value.CompareTo(o.Value);
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public partial class Category
    {
        public Category(BuiltInCategory bic, string name) { Id = new ElementId(bic); Name = name; }
        public ElementId Id { get; }
        public string Name { get; }
        public bool AllowsBoundParameters { get; set; } = true;
        public BuiltInCategory BuiltInCategory => (BuiltInCategory)Id.Value;
    }

    public partial class Element
    {
        internal ElementId typeId = ElementId.InvalidElementId;
        internal readonly List<Parameter> parameters = new List<Parameter>();

        public Element(Document doc) { Document = doc; Id = doc.NextId(); }
        public ElementId Id { get; internal set; }
        public Document Document { get; }
        public virtual string Name { get; set; } = "";
        public Category Category { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        public ElementId GetTypeId() => typeId;
        public void SetTypeId(ElementId id) => typeId = id;
        public ParameterSet Parameters => new ParameterSet(parameters);
        public ParameterMap ParametersMap => new ParameterMap(parameters);
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public Parameter get_Parameter(BuiltInParameter bip) => parameters.FirstOrDefault(p => p.BuiltIn == bip) ?? BuiltInValue(bip);
        /// <summary>Adds a parameter to the element, in place of one of that name (model building).</summary>
        public Parameter AddParameter(string name, StorageType st, object value, bool shared = false, bool readOnly = false)
        {
            var p = new Parameter(this, name, st, value) { IsShared = shared, IsReadOnly = readOnly };
            parameters.RemoveAll(o => o.Definition.Name == name);
            parameters.Add(p);
            return p;
        }
        /// <summary>An element placed at a point occupies a 1 ft cube around it; other elements have no box.</summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View v)
        {
            var lp = Location as LocationPoint;
            if (lp == null) return null;
            var h = new XYZ(0.5, 0.5, 0.5);
            return new BoundingBoxXYZ { Min = lp.Point - h, Max = lp.Point + h };
        }
    }

    public partial class ElementType : Element
    {
        public ElementType(Document doc) : base(doc) { }
    }

    /// <summary>A family; its parameters are the instance parameters (with defaults) every instance gets.</summary>
    public partial class Family : Element
    {
        public Family(Document doc) : base(doc) { }
    }

    public partial class FamilySymbol : ElementType
    {
        public FamilySymbol(Document doc, Family family) : base(doc) { Family = family; }
        public Family Family { get; }
        public bool IsActive { get; private set; } = true;
        public void Activate() => IsActive = true;
    }

    public partial class Instance : Element
    {
        public Instance(Document doc) : base(doc) { }
        public Transform GetTransform()
        {
            var p = (Location as LocationPoint)?.Point ?? XYZ.Zero;
            return Transform.CreateTranslation(p);
        }
    }

    public partial class FamilyInstance : Instance
    {
        internal readonly List<ElementId> subComponents = new List<ElementId>();
        public FamilyInstance(Document doc, FamilySymbol symbol) : base(doc)
        {
            Symbol = symbol;
            typeId = symbol.Id;
            Category = symbol.Category;
            foreach (var p in symbol.Family.parameters)
                AddParameter(p.Definition.Name, p.StorageType, p.value, p.IsShared);
        }
        public FamilySymbol Symbol { get; }
        public override string Name { get => Symbol.Name; set { } }
        public FamilyInstance SuperComponent { get; internal set; }
        public ICollection<ElementId> GetSubComponentIds() => new List<ElementId>(subComponents);
        /// <summary>Nests this instance inside a host instance (model building).</summary>
        public void SetSuperComponent(FamilyInstance host)
        {
            SuperComponent = host;
            host.subComponents.Add(Id);
        }
    }

    public partial class Level : Element
    {
        public Level(Document doc) : base(doc) { }
        public double Elevation { get; set; }
        public double ProjectElevation => Elevation;
    }

    public partial class Phase : Element
    {
        public Phase(Document doc) : base(doc) { }
    }

    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, Section }

    public partial class View : Element
    {
        public View(Document doc) : base(doc) { }
        public ViewType ViewType { get; set; } = ViewType.FloorPlan;
        public bool IsTemplate { get; set; }
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;
        public BoundingBoxXYZ CropBox { get; set; }
        public override BoundingBoxXYZ get_BoundingBox(View v) => CropBox;
    }

    public partial class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eye, XYZ up, XYZ forward) { EyePosition = eye; UpDirection = up; ForwardDirection = forward; }
        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public partial class View3D : View
    {
        public View3D(Document doc) : base(doc) { ViewType = ViewType.ThreeD; }
        public ViewOrientation3D GetOrientation() => new ViewOrientation3D(XYZ.Zero, XYZ.BasisZ, ViewDirection.Negate());
    }

    public partial class Reference
    {
        public Reference(Element e) { ElementId = e.Id; }
        public ElementId ElementId { get; }
        public XYZ GlobalPoint { get; set; }
    }

    public partial class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> items = new List<Element>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Insert(Element e) => items.Add(e);
        public void Clear() => items.Clear();
        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
