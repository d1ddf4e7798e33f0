// Stand-in for the Revit API creation of linear elements (Autodesk.Revit.DB Plumbing/Electrical/
// Mechanical Pipe, Conduit, CableTray, FlexPipe, FlexDuct Create; Wall.Create; model curves on a
// sketch plane): each makes a plain element of the in-memory document on its curve or points, inside
// the open transaction, with the type and level given.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class SketchPlane : Element
    {
        public static SketchPlane Create(Document doc, Plane plane)
        {
            doc.CheckModifiable();
            return doc.Add(new SketchPlane(doc, plane) { Name = "Sketch Plane" });
        }
    }

    public partial class CurveElement
    {
        public Curve GeometryCurve => (Location as LocationCurve)?.Curve;
        public SketchPlane SketchPlane { get; internal set; }
    }

    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }

    public partial class MEPCurveType : ElementType
    {
        public MEPCurveType(Document doc) : base(doc) { }
        /// <summary>The profile of the type's elements.</summary>
        public ConnectorProfileType Shape { get; set; }
    }

    public partial class MEPCurve
    {
        /// <summary>Makes a straight MEP curve of the type between two points on the level.</summary>
        internal static T Make<T>(Document doc, T e, ElementId typeId, ElementId levelId, XYZ start, XYZ end) where T : MEPCurve
        {
            doc.CheckModifiable();
            e.typeId = typeId;
            e.LevelId = levelId;
            e.Name = doc.GetElement(typeId)?.Name ?? e.GetType().Name;
            e.Location = new LocationCurve(Line.CreateBound(start, end));
            e.AddParameter("Diameter", StorageType.Double, 0.0);
            return doc.Add(e);
        }
    }

    public partial class Wall
    {
        public static Wall Create(Document doc, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            doc.CheckModifiable();
            var w = new Wall(doc, (WallType)doc.GetElement(wallTypeId)) { LevelId = levelId, Location = new LocationCurve(curve) };
            w.Name = w.WallType.Name;
            w.AddParameter("Unconnected Height", StorageType.Double, height);
            w.AddParameter("Base Offset", StorageType.Double, offset);
            return doc.Add(w);
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        public ModelCurve NewModelCurve(Curve curve, SketchPlane plane)
        {
            doc.CheckModifiable();
            return doc.Add(new ModelLine(doc) { Name = "Model Lines", Location = new LocationCurve(curve), SketchPlane = plane });
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class PipeType : MEPCurveType { public PipeType(Document doc) : base(doc) { } }
    public partial class PipingSystemType : ElementType { public PipingSystemType(Document doc) : base(doc) { } }
    public partial class FlexPipeType : MEPCurveType { public FlexPipeType(Document doc) : base(doc) { } }

    public partial class Pipe
    {
        public ElementId SystemTypeId { get; private set; }
        public static Pipe Create(Document doc, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ start, XYZ end)
        {
            var p = MEPCurve.Make(doc, new Pipe(doc), pipeTypeId, levelId, start, end);
            p.SystemTypeId = systemTypeId;
            return p;
        }
    }

    public partial class FlexPipe : MEPCurve
    {
        public FlexPipe(Document doc) : base(doc) { }
        public IList<XYZ> Points { get; private set; }
        public static FlexPipe Create(Document doc, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, IList<XYZ> points)
        {
            var p = MEPCurve.Make(doc, new FlexPipe(doc), pipeTypeId, levelId, points.First(), points.Last());
            p.Points = points.ToList();
            return p;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class FlexDuctType : MEPCurveType { public FlexDuctType(Document doc) : base(doc) { } }
    public partial class MechanicalSystemType : ElementType { public MechanicalSystemType(Document doc) : base(doc) { } }

    public partial class FlexDuct : MEPCurve
    {
        public FlexDuct(Document doc) : base(doc) { }
        public IList<XYZ> Points { get; private set; }
        public static FlexDuct Create(Document doc, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, IList<XYZ> points)
        {
            var d = MEPCurve.Make(doc, new FlexDuct(doc), ductTypeId, levelId, points.First(), points.Last());
            d.Points = points.ToList();
            d.AddParameter("Width", StorageType.Double, 0.0);
            d.AddParameter("Height", StorageType.Double, 0.0);
            return d;
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class ConduitType : MEPCurveType { public ConduitType(Document doc) : base(doc) { } }
    public partial class CableTrayType : MEPCurveType { public CableTrayType(Document doc) : base(doc) { } }

    public partial class Conduit
    {
        public static Conduit Create(Document doc, ElementId conduitTypeId, XYZ start, XYZ end, ElementId levelId) =>
            MEPCurve.Make(doc, new Conduit(doc), conduitTypeId, levelId, start, end);
    }

    public partial class CableTray
    {
        public static CableTray Create(Document doc, ElementId cableTrayTypeId, XYZ start, XYZ end, ElementId levelId) =>
            MEPCurve.Make(doc, new CableTray(doc), cableTrayTypeId, levelId, start, end);
    }
}
