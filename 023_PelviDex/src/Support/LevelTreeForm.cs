using Autodesk.Revit.DB;
using System.Linq;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// Picks a coordinate system: the internal origin, each project location and each level; a node's Tag
    /// is its SiteTransform.
    /// </summary>
    public class LevelTreeForm : Form
    {
        public TreeView treeView1 = new TreeView { Name = "treeView1", Left = 10, Top = 10, Width = 260, Height = 220, HideSelection = false };

        public LevelTreeForm(Document doc)
        {
            Text = "Coordinate System";
            Width = 300;
            Height = 310;
            var internalNode = treeView1.Nodes.Add("Internal");
            internalNode.Tag = new SiteTransform(Transform.Identity);
            foreach (ProjectLocation loc in doc.ProjectLocations)
                internalNode.Nodes.Add(new TreeNode(loc.Name) { Tag = new SiteTransform(loc) });
            foreach (Level level in new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation))
                internalNode.Nodes.Add(new TreeNode(level.Name) { Tag = new SiteTransform(Transform.CreateTranslation(new XYZ(0, 0, level.Elevation))) });
            treeView1.ExpandAll();
            var ok = new Button { Name = "OK", Text = "OK", Left = 110, Top = 240, DialogResult = DialogResult.OK };
            Controls.Add(treeView1);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
