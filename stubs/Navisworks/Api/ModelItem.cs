// Stand-in for Autodesk.Navisworks.Api.Model, ModelItem, ModelItemCollection and BoundingBox3D:
// a tree of items, each with a name, a class name, a hidden flag and the box of its geometry.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Navisworks.Api
{
    public partial class Model
    {
        public Model(string fileName)
        {
            FileName = fileName;
            RootItem = new ModelItem(System.IO.Path.GetFileName(fileName), "File") { Model = this };
        }

        public string FileName { get; private set; }
        public ModelItem RootItem { get; private set; }
    }

    public partial class ModelItem
    {
        private readonly List<ModelItem> children = new List<ModelItem>();
        private BoundingBox3D box;

        public ModelItem(string displayName, string classDisplayName)
        {
            DisplayName = displayName;
            ClassDisplayName = classDisplayName;
        }

        public string DisplayName { get; set; }
        public string ClassDisplayName { get; set; }
        public bool IsHidden { get; set; }
        public ModelItem Parent { get; private set; }
        public Model Model { get; internal set; }
        public bool HasModel { get { return Model != null; } }
        public IEnumerable<ModelItem> Children { get { return children; } }

        public IEnumerable<ModelItem> Descendants
        {
            get { return children.SelectMany(c => new[] { c }.Concat(c.Descendants)); }
        }

        public IEnumerable<ModelItem> AncestorsAndSelf
        {
            get { for (ModelItem i = this; i != null; i = i.Parent) yield return i; }
        }

        /// <summary>The box of the item's own geometry joined with its children's; null for an item with none.</summary>
        public BoundingBox3D BoundingBox()
        {
            BoundingBox3D result = box;
            foreach (ModelItem child in children)
            {
                BoundingBox3D b = child.BoundingBox();
                if (b != null) result = result == null ? b : result.Extend(b);
            }
            return result;
        }

        public void AddChild(ModelItem child)
        {
            child.Parent = this;
            children.Add(child);
        }

        /// <summary>Gives the item geometry: a box from min to max.</summary>
        public void SetGeometry(Point3D min, Point3D max) { box = new BoundingBox3D(min, max); }

        public override string ToString() { return DisplayName; }
    }

    public partial class ModelItemCollection : IEnumerable<ModelItem>
    {
        private readonly List<ModelItem> items = new List<ModelItem>();

        public int Count { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public ModelItem this[int index] { get { return items[index]; } }

        public void Add(ModelItem item) { items.Add(item); }
        public void AddRange(IEnumerable<ModelItem> range) { items.AddRange(range); }
        public bool Contains(ModelItem item) { return items.Contains(item); }
        public void Clear() { items.Clear(); }

        public IEnumerator<ModelItem> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class BoundingBox3D
    {
        public BoundingBox3D(Point3D min, Point3D max)
        {
            Min = min;
            Max = max;
        }

        public Point3D Min { get; private set; }
        public Point3D Max { get; private set; }
        public Point3D Center { get { return new Point3D((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2); } }

        public BoundingBox3D Extend(BoundingBox3D other)
        {
            return new BoundingBox3D(
                new Point3D(System.Math.Min(Min.X, other.Min.X), System.Math.Min(Min.Y, other.Min.Y), System.Math.Min(Min.Z, other.Min.Z)),
                new Point3D(System.Math.Max(Max.X, other.Max.X), System.Math.Max(Max.Y, other.Max.Y), System.Math.Max(Max.Z, other.Max.Z)));
        }
    }
}
