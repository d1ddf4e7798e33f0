// Stand-in for the Revit API annotations the point tagging uses (Autodesk.Revit.DB.IndependentTag,
// SpotDimension, SketchPlane) and the geometry of a point-family instance: two short horizontal lines
// crossing at its location, each referring to the instance. Tags and spot dimensions are elements of
// the in-memory document, created inside a transaction.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum TagMode { TM_ADDBY_CATEGORY = 0, TM_ADDBY_MULTICATEGORY = 1, TM_ADDBY_MATERIAL = 2 }
    public enum TagOrientation { Horizontal = 0, Vertical = 1 }

    public partial class IndependentTag : Element
    {
        private IndependentTag(Document doc) : base(doc) { }
        public ElementId OwnerViewId { get; private set; }
        public ElementId TaggedLocalElementId { get; private set; }
        public bool HasLeader { get; private set; }
        public XYZ TagHeadPosition { get; private set; }
        /// <summary>A tag's name is its type's name.</summary>
        public override string Name { get => Document.GetElement(typeId)?.Name ?? ""; set { } }

        public static IndependentTag Create(Document doc, ElementId viewId, Reference reference, bool addLeader, TagMode mode, TagOrientation orientation, XYZ head)
        {
            doc.CheckModifiable();
            var tag = new IndependentTag(doc) { OwnerViewId = viewId, TaggedLocalElementId = reference.ElementId, HasLeader = addLeader, TagHeadPosition = head };
            return doc.Add(tag);
        }

        public void ChangeTypeId(ElementId id)
        {
            Document.CheckModifiable();
            typeId = id;
            Document.Log($"{Id} tag of {TaggedLocalElementId} is now '{Name}'");
        }
    }

    public partial class SpotDimension : Element
    {
        internal SpotDimension(Document doc, XYZ origin, bool leader) : base(doc) { Origin = origin; HasLeader = leader; }
        public XYZ Origin { get; }
        public bool HasLeader { get; }
    }

    public partial class SketchPlane : Element
    {
        private readonly Plane plane;
        public SketchPlane(Document doc, Plane plane) : base(doc) { this.plane = plane; }
        public Plane GetPlane() => plane;
    }

    public partial class Document
    {
        /// <summary>Whether elements or values changed since the document was built or saved.</summary>
        public bool IsModified => Changes.FindLastIndex(l => !l.StartsWith("transaction ")) > Changes.FindLastIndex(l => l.EndsWith("' saved"));
    }

    public partial class View
    {
        private SketchPlane sketchPlane;
        /// <summary>The view's work plane: by default through the origin, normal to the view direction.</summary>
        public SketchPlane SketchPlane
        {
            get => sketchPlane ?? (sketchPlane = new SketchPlane(Document, Plane.CreateByNormalAndOrigin(ViewDirection, XYZ.Zero)));
            set => sketchPlane = value;
        }
    }

    public abstract partial class Curve
    {
        public Reference Reference { get; internal set; }
        /// <summary>The point at parameter t: normalized (0 start, 1 end) or a length from the start.</summary>
        public XYZ Evaluate(double t, bool normalized) => p0 + (p1 - p0) * (normalized ? t : t / Length);
    }

    public partial class FamilyInstance
    {
        public override GeometryElement get_Geometry(Options options)
        {
            var p = (Location as LocationPoint)?.Point;
            if (p == null) return null;
            var r = new Reference(this);
            var lines = new List<GeometryObject>
            {
                Marker(Line.CreateBound(p - new XYZ(0.25, 0, 0), p + new XYZ(0.25, 0, 0)), r),
                Marker(Line.CreateBound(p - new XYZ(0, 0.25, 0), p + new XYZ(0, 0.25, 0)), r),
            };
            return new GeometryElement(new GeometryObject[] { new GeometryInstance(new GeometryElement(lines)) });
        }
        private static Line Marker(Line l, Reference r) { l.Reference = r; return l; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        public SpotDimension NewSpotCoordinate(View view, Reference reference, XYZ origin, XYZ bend, XYZ end, XYZ refPt, bool hasLeader) =>
            NewSpot(BuiltInCategory.OST_SpotCoordinates, "Spot Coordinate", origin, hasLeader,
                BuiltInParameter.SPOT_COORDINATE_ELEVATION, BuiltInParameter.SPOT_COORDINATE_NORTHING);

        public SpotDimension NewSpotElevation(View view, Reference reference, XYZ origin, XYZ bend, XYZ end, XYZ refPt, bool hasLeader) =>
            NewSpot(BuiltInCategory.OST_SpotElevations, "Spot Elevation", origin, hasLeader, BuiltInParameter.SPOT_ELEV_DIMENSION_TEXT);

        private SpotDimension NewSpot(BuiltInCategory category, string name, XYZ origin, bool leader, params BuiltInParameter[] texts)
        {
            doc.CheckModifiable();
            var sd = new SpotDimension(doc, origin, leader) { Category = new Category(category, name), Name = name };
            foreach (var bip in texts)
                sd.AddParameter(bip.ToString(), StorageType.String, "").BuiltIn = bip;
            return doc.Add(sd);
        }
    }
}
