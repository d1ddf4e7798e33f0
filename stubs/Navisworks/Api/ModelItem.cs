// Stand-in for Autodesk.Navisworks.Api.Model, ModelItem and ModelItemCollection: a tree of named items with a hidden flag.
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
            RootItem = new ModelItem(System.IO.Path.GetFileName(fileName)) { Model = this };
        }

        public string FileName { get; private set; }
        public ModelItem RootItem { get; private set; }
    }

    public partial class ModelItem
    {
        private readonly List<ModelItem> children = new List<ModelItem>();

        public ModelItem(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; set; }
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

        public void AddChild(ModelItem child)
        {
            child.Parent = this;
            children.Add(child);
        }
    }

    public partial class ModelItemCollection : IEnumerable<ModelItem>
    {
        private readonly List<ModelItem> items = new List<ModelItem>();

        public void Add(ModelItem item) { items.Add(item); }
        public void AddRange(IEnumerable<ModelItem> range) { items.AddRange(range); }
        public bool Contains(ModelItem item) { return items.Contains(item); }
        public void Clear() { items.Clear(); }

        public IEnumerator<ModelItem> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
