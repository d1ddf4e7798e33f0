// Stand-in for Document.OpenFile: reads the stand-in's model file, a text file (UTF-8) that lists the models
// of a federated model and their items:
//   units Meters                          document units (a Units name)
//   model APL_XYZ.nwd                     appends a model; the items below go into it
//   item Points/P-001 Point 10 5 0 [s]    an item by path under the model's root, its class, its position
//                                         and an optional size (a cube around the position, default 0)
//   select Points/P-002                   adds the item at that path (in the last model) to the selection
// Blank lines and lines starting with '#' are skipped.
using System;
using System.Globalization;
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
                try
                {
                    if (f[0] == "units") Units = (Units)Enum.Parse(typeof(Units), f[1], true);
                    else if (f[0] == "model") Models.Add(model = new Model(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), f[1])));
                    else if (f[0] == "item" && model != null) AddItem(model.RootItem, f);
                    else if (f[0] == "select" && model != null) Select(model.RootItem, f[1]);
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

        private static void AddItem(ModelItem root, string[] f)
        {
            string[] path = f[1].Split('/');
            ModelItem parent = root;
            foreach (string group in path.Take(path.Length - 1))
            {
                ModelItem next = parent.Children.FirstOrDefault(c => c.DisplayName == group);
                if (next == null) parent.AddChild(next = new ModelItem(group, "Group"));
                parent = next;
            }
            ModelItem item = new ModelItem(path[path.Length - 1], f[2]);
            double[] v = f.Skip(3).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            double h = v.Length > 3 ? v[3] / 2 : 0;
            item.SetGeometry(new Point3D(v[0] - h, v[1] - h, v[2] - h), new Point3D(v[0] + h, v[1] + h, v[2] + h));
            parent.AddChild(item);
        }
    }
}
