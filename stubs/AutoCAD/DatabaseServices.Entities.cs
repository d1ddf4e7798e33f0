// Stand-in for Autodesk.AutoCAD.DatabaseServices (entities): entities with their layer and geometry,
// block references with attributes and dynamic properties, points, lines and text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct Extents3d
    {
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }
    }

    public partial class Entity : DBObject
    {
        private string layer = "0";
        public string Layer
        {
            get => layer;
            set
            {
                if (db != null) { var lt = (LayerTable)db.Lookup(db.LayerTableId.Handle.Value); if (!lt.Has(value)) throw new Runtime.Exception(ErrorStatus.KeyNotFound, "Layer " + value); }
                layer = value;
            }
        }
        public ObjectId LayerId
        {
            get { var lt = (LayerTable)db.Lookup(db.LayerTableId.Handle.Value); return lt[layer]; }
            set => layer = ((LayerTableRecord)db.Lookup(value.Handle.Value)).Name;
        }
        public string Linetype { get; set; } = "ByLayer";
        public int ColorIndex { get; set; } = 256;
        public Colors.Color Color { get; set; } = new Colors.Color();
        /// <summary>Draws the entity on screen (no screen in the stand-in).</summary>
        public void Draw() { }
        public bool Visible { get; set; } = true;
        public RXClass GetRXClass() => RXObject.GetClass(GetType());
        public void SetLayerId(ObjectId id, bool doSubents) => LayerId = id;
        public void SetDatabaseDefaults() { }
        public virtual Extents3d GeometricExtents => new Extents3d(Anchor, Anchor);
        /// <summary>The point the host lists for the entity.</summary>
        internal virtual Point3d Anchor => Point3d.Origin;
        public virtual void TransformBy(Matrix3d m) { }
        public virtual void Explode(DBObjectCollection entitySet) { }
        public void RecordGraphicsModified(bool setModified) { }
    }

    public partial class DBObjectCollection : IEnumerable<DBObject>, IDisposable
    {
        private readonly List<DBObject> items = new List<DBObject>();
        public int Add(DBObject o) { items.Add(o); return items.Count - 1; }
        public int Count => items.Count;
        public DBObject this[int i] => items[i];
        public IEnumerator<DBObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        public void Dispose() { }
    }

    public partial class DBPoint : Entity
    {
        public Point3d Position { get; set; }
        public DBPoint() { }
        public DBPoint(Point3d p) { Position = p; }
        internal override Point3d Anchor => Position;
        public override void TransformBy(Matrix3d m) => Position = Position.TransformBy(m);
    }

    public enum Intersect { OnBothOperands = 0, ExtendThis = 1, ExtendArgument = 2, ExtendBoth = 3 }

    public abstract partial class Curve : Entity
    {
        public virtual Point3d StartPoint { get; set; }
        public virtual Point3d EndPoint { get; set; }
        public virtual double Length => StartPoint.DistanceTo(EndPoint);
        /// <summary>The point at that distance along the curve from its start.</summary>
        public virtual Point3d GetPointAtDist(double distance) =>
            Length == 0 ? StartPoint : StartPoint + StartPoint.GetVectorTo(EndPoint) * (distance / Length);
    }

    public partial class Entity
    {
        /// <summary>Adds the points where this entity crosses the other; computed for two lines (in plan, Z from this line).</summary>
        public void IntersectWith(Entity other, Intersect type, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            if (!(this is Line a) || !(other is Line b)) return;
            double dx1 = a.EndPoint.X - a.StartPoint.X, dy1 = a.EndPoint.Y - a.StartPoint.Y;
            double dx2 = b.EndPoint.X - b.StartPoint.X, dy2 = b.EndPoint.Y - b.StartPoint.Y;
            double den = dx1 * dy2 - dy1 * dx2;
            if (Math.Abs(den) < 1e-12) return;
            double t = ((b.StartPoint.X - a.StartPoint.X) * dy2 - (b.StartPoint.Y - a.StartPoint.Y) * dx2) / den;
            double u = ((b.StartPoint.X - a.StartPoint.X) * dy1 - (b.StartPoint.Y - a.StartPoint.Y) * dx1) / den;
            bool inA = t >= -1e-9 && t <= 1 + 1e-9, inB = u >= -1e-9 && u <= 1 + 1e-9;
            bool keep = type == Intersect.ExtendBoth || (type == Intersect.OnBothOperands && inA && inB) || (type == Intersect.ExtendThis && inB) || (type == Intersect.ExtendArgument && inA);
            if (keep) points.Add(new Point3d(a.StartPoint.X + t * dx1, a.StartPoint.Y + t * dy1, a.StartPoint.Z + t * (a.EndPoint.Z - a.StartPoint.Z)));
        }
    }

    public partial class Line : Curve
    {
        public Line() { }
        public Line(Point3d a, Point3d b) { StartPoint = a; EndPoint = b; }
        internal override Point3d Anchor => StartPoint;
        public override Extents3d GeometricExtents { get { var e = new Extents3d(StartPoint, StartPoint); e.AddPoint(EndPoint); return e; } }
        public override void TransformBy(Matrix3d m) { StartPoint = StartPoint.TransformBy(m); EndPoint = EndPoint.TransformBy(m); }
    }

    public partial class DBText : Entity
    {
        public Point3d Position { get; set; }
        public string TextString { get; set; } = "";
        public double Height { get; set; } = 0.2;
        public double Rotation { get; set; }
        internal override Point3d Anchor => Position;
        public override void TransformBy(Matrix3d m) => Position = Position.TransformBy(m);
    }

    public partial class AttributeDefinition : DBText
    {
        public string Tag { get; set; } = "";
        public string Prompt { get; set; } = "";
        public bool Invisible { get; set; }
        public bool Constant { get; set; }
        public AttributeDefinition() { }
        public AttributeDefinition(Point3d position, string text, string tag, string prompt, ObjectId style)
        { Position = position; TextString = text; Tag = tag; Prompt = prompt; }
    }

    public partial class AttributeReference : DBText
    {
        public string Tag { get; set; } = "";
        public bool Invisible { get; set; }
        /// <summary>Takes tag, text, height and visibility from the definition, placed by the reference's transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition def, Matrix3d blockTransform)
        {
            Tag = def.Tag; TextString = def.TextString; Height = def.Height; Invisible = def.Invisible;
            Position = def.Position.TransformBy(blockTransform); Layer = def.Layer;
        }
    }

    public partial class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference owner;
        internal List<ObjectId> ids = new List<ObjectId>();
        internal AttributeCollection(BlockReference o) { owner = o; }
        public int Count => ids.Count;
        public ObjectId this[int i] => ids[i];
        public ObjectId AppendAttribute(AttributeReference a)
        {
            owner.Database.AddObject(a);
            a.OwnerId = owner.ObjectId;
            ids.Add(a.ObjectId);
            return a.ObjectId;
        }
        public IEnumerator<ObjectId> GetEnumerator() => ids.Where(id => !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DynamicBlockReferenceProperty
    {
        public string PropertyName { get; }
        public bool ReadOnly { get; }
        public object Value { get; set; }
        public object[] GetAllowedValues() => allowed.ToArray();
        internal List<object> allowed = new List<object>();
        public DynamicBlockReferenceProperty(string name, object value, bool readOnly) { PropertyName = name; Value = value; ReadOnly = readOnly; }
    }

    public partial class DynamicBlockReferencePropertyCollection : IEnumerable<DynamicBlockReferenceProperty>
    {
        internal List<DynamicBlockReferenceProperty> items = new List<DynamicBlockReferenceProperty>();
        public int Count => items.Count;
        public DynamicBlockReferenceProperty this[int i] => items[i];
        public void Add(DynamicBlockReferenceProperty p) => items.Add(p);
        public IEnumerator<DynamicBlockReferenceProperty> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public partial class BlockReference : Entity
    {
        private AttributeCollection attributes;
        private DynamicBlockReferencePropertyCollection dynProps = new DynamicBlockReferencePropertyCollection();
        internal override void CloneContents()
        {
            base.CloneContents();
            var a = new AttributeCollection(this) { ids = new List<ObjectId>(attributes.ids) };
            attributes = a;
        }
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position; BlockTableRecord = blockTableRecord; attributes = new AttributeCollection(this);
        }
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public ObjectId BlockTableRecord { get; set; }
        /// <summary>The block this reference shows; for an anonymous copy of a dynamic block, the dynamic block it came from.</summary>
        public ObjectId DynamicBlockTableRecord
        {
            get { var r = (BlockTableRecord)Database.Lookup(BlockTableRecord.Handle.Value); return r.dynamicOwner.IsNull ? BlockTableRecord : r.dynamicOwner; }
        }
        public bool IsDynamicBlock => dynProps.Count > 0;
        public string Name => ((BlockTableRecord)Database.Lookup(BlockTableRecord.Handle.Value)).Name;
        public AttributeCollection AttributeCollection => attributes;
        public DynamicBlockReferencePropertyCollection DynamicBlockReferenceProperties => dynProps;
        public Matrix3d BlockTransform =>
            Matrix3d.Displacement(Position - Point3d.Origin) * Matrix3d.Rotation(Rotation, Normal, Point3d.Origin) *
            new Matrix3dScale(ScaleFactors).Value;
        internal override Point3d Anchor => Position;
        public override void TransformBy(Matrix3d m)
        {
            Position = Position.TransformBy(m);
            foreach (ObjectId id in attributes) ((AttributeReference)Database.Lookup(id.Handle.Value)).TransformBy(m);
        }
        /// <summary>Copies of the block's entities placed by this reference's transform.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            var def = (BlockTableRecord)Database.Lookup(BlockTableRecord.Handle.Value);
            foreach (ObjectId id in def)
            {
                var e = Database.Lookup(id.Handle.Value) as Entity;
                if (e == null || e is AttributeDefinition) continue;
                var copy = (Entity)e.Copy(true);
                copy.TransformBy(BlockTransform);
                entitySet.Add(copy);
            }
        }
    }

    internal struct Matrix3dScale
    {
        public Matrix3d Value;
        public Matrix3dScale(Scale3d s)
        {
            Value = Matrix3d.Scaling(s.X, Point3d.Origin);
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class MText : Entity
    {
        public string Contents { get; set; } = "";
        public Point3d Location { get; set; }
        public string Text => Contents;
        internal override Point3d Anchor => Location;
        public override void TransformBy(Matrix3d m) => Location = Location.TransformBy(m);
    }

    /// <summary>A multileader: leaders made of leader lines with their vertices, a dogleg and its MText.</summary>
    public partial class MLeader : Entity
    {
        private readonly List<List<Point3d>> lines = new List<List<Point3d>>();
        private readonly Dictionary<int, Vector3d> doglegs = new Dictionary<int, Vector3d>();
        private int leaders;
        private MText mtext;
        public int AddLeader() => leaders++;
        public int AddLeaderLine(int leaderIndex) { lines.Add(new List<Point3d> { Point3d.Origin, Point3d.Origin }); return lines.Count - 1; }
        public void SetFirstVertex(int line, Point3d p) => lines[line][0] = p;
        public void SetLastVertex(int line, Point3d p) => lines[line][lines[line].Count - 1] = p;
        public Point3d GetFirstVertex(int line) => lines[line][0];
        public Point3d GetLastVertex(int line) => lines[line][lines[line].Count - 1];
        public void SetDogleg(int leaderIndex, Vector3d direction) => doglegs[leaderIndex] = direction;
        /// <summary>The text, placed at the end of the first leader line.</summary>
        public MText MText
        {
            get => mtext;
            set { mtext = value; if (lines.Count > 0 && value != null) value.Location = GetLastVertex(0); }
        }
        internal override Point3d Anchor => lines.Count > 0 ? GetFirstVertex(0) : Point3d.Origin;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Circle : Curve
    {
        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Radius { get; set; }
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public override Point3d StartPoint { get => Center + new Vector3d(Radius, 0, 0); set { } }
        public override Point3d EndPoint { get => StartPoint; set { } }
        public override double Length => 2 * Math.PI * Radius;
        /// <summary>Along the circumference, counter-clockwise from the start point (angle 0).</summary>
        public override Point3d GetPointAtDist(double distance) =>
            Center + new Vector3d(Radius * Math.Cos(distance / Radius), Radius * Math.Sin(distance / Radius), 0);
        internal override Point3d Anchor => Center;
        public override Extents3d GeometricExtents => new Extents3d(Center - new Vector3d(Radius, Radius, 0), Center + new Vector3d(Radius, Radius, 0));
        public override void TransformBy(Matrix3d m) => Center = Center.TransformBy(m);
    }
}
