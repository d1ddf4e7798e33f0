// Stand-in for Autodesk.Navisworks.Api.Document, DocumentModels, DocumentCurrentSelection and Units:
// one in-memory document holding appended models, the hidden flags, permanent colour overrides and the selection.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Navisworks.Api
{
    public enum Units { Meters, Centimeters, Millimeters, Feet, Inches, Yards, Kilometers, Miles, Micrometers, Mils, Microinches }

    public partial class Document
    {
        public Document()
        {
            Models = new DocumentModels();
            CurrentSelection = new DocumentCurrentSelection();
        }

        public string FileName { get; set; } = "";
        public Units Units { get; set; } = Units.Meters;
        public DocumentModels Models { get; private set; }
        public DocumentCurrentSelection CurrentSelection { get; private set; }
    }

    public partial class DocumentModels : IEnumerable<Model>
    {
        private readonly List<Model> models = new List<Model>();
        private readonly Dictionary<ModelItem, Color> permanentColors = new Dictionary<ModelItem, Color>();

        public int Count { get { return models.Count; } }

        public IEnumerable<ModelItem> RootItems { get { return models.Select(m => m.RootItem); } }

        public IEnumerable<ModelItem> RootItemDescendants { get { return RootItems.SelectMany(r => r.Descendants); } }

        public void Add(Model model) { models.Add(model); }

        public void SetHidden(IEnumerable<ModelItem> items, bool hidden)
        {
            foreach (ModelItem item in items) item.IsHidden = hidden;
        }

        public void OverridePermanentColor(IEnumerable<ModelItem> items, Color color)
        {
            foreach (ModelItem item in items) permanentColors[item] = color;
        }

        /// <summary>The permanent colour set on item, or null.</summary>
        public Color GetPermanentColor(ModelItem item)
        {
            Color color;
            return permanentColors.TryGetValue(item, out color) ? color : null;
        }

        public IEnumerator<Model> GetEnumerator() { return models.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class DocumentCurrentSelection
    {
        private readonly ModelItemCollection selected = new ModelItemCollection();

        public ModelItemCollection SelectedItems { get { return selected; } }

        public void CopyFrom(IEnumerable<ModelItem> items)
        {
            selected.Clear();
            selected.AddRange(items);
        }
    }
}
