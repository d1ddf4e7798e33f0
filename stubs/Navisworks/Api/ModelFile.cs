// Stand-in for Document.OpenFile: reads the stand-in's model file, a text file (UTF-8) that lists the models
// of a federated model and their items:
//   units Meters                          document units (a Units name)
//   model APL_XYZ.nwd                     appends a model; the items below go into it
//   item Points/P-001                     adds an item by its path under the model's root (and the groups on the way)
//   select Points/P-002                   adds the item at that path (in the last model) to the selection
// Blank lines and lines starting with '#' are skipped.
using System;
using System.IO;
using System.Linq;

namespace Autodesk.Navisworks.Api
{
    public partial class Document
    {
        public void OpenFile(string fileName)
        {
            Model model = null;
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                string rest = line.Substring(f[0].Length).Trim();
                try
                {
                    if (f[0] == "units") Units = (Units)Enum.Parse(typeof(Units), f[1], true);
                    else if (f[0] == "model") Models.Add(model = new Model(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), rest)));
                    else if (f[0] == "item" && model != null) AddItem(model.RootItem, rest);
                    else if (f[0] == "select" && model != null) Select(model.RootItem, rest);
                    else throw new FormatException("unknown line");
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException || ex is InvalidOperationException)
                {
                    throw new FormatException(string.Format("{0}({1}): {2}: {3}", fileName, lineNo, ex.Message, line));
                }
            }
            FileName = fileName;
        }

        private void Select(ModelItem root, string path)
        {
            ModelItem item = root;
            foreach (string name in path.Split('/')) item = item.Children.First(c => c.DisplayName == name);
            CurrentSelection.CopyFrom(CurrentSelection.SelectedItems.Concat(new[] { item }).ToList());
        }

        private static void AddItem(ModelItem root, string path)
        {
            ModelItem parent = root;
            foreach (string name in path.Split('/'))
            {
                ModelItem next = parent.Children.FirstOrDefault(c => c.DisplayName == name);
                if (next == null) parent.AddChild(next = new ModelItem(name));
                parent = next;
            }
        }
    }
}
