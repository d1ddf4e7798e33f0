using Autodesk.Navisworks.Api;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    sealed partial class MainForm
    {
        /// <summary>
        /// Runs before the browser is passed in: it only empties the cloud tree, which is filled later.
        /// </summary>
        private void InitializeBim360Browser()
            {
            treeView2.Nodes.Clear();
            m_isTreeLoaded = false;
            }

        /// <summary>
        /// Wired to Load: reads the active document's points into m_loadedPoints and shows them.
        /// </summary>
        private void Application_ActiveDocumentChanged(object sender, EventArgs e)
            {
            Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;
            m_loadedPoints = new List<PointItem>();
            foreach (Model model in doc.Models)
                {
                foreach (ModelItem item in model.RootItem.Descendants)
                    {
                    PointItem point = new PointItem();
                    if (!point.IsPointItem(item))
                        {
                        continue;
                        }
                    point.MItem = item;
                    point.Pid = item.DisplayName;
                    m_loadedPoints.Add(point);
                    }
                }
            txtPointsPath.Text = doc.FileName;
            m_isSecondaryLoaded = true;
            m_isFirstLoad = false;
            ShowLoadedPoints();
            }

        /// <summary>
        /// Wired to Activated: marks the loaded points the document has selected and shows their count.
        /// </summary>
        private void DocSelectedItem_Changed(object sender, EventArgs e)
            {
            if (m_loadedPoints == null)
                {
                return;
                }
            ModelItemCollection selected = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            int count = 0;
            foreach (PointItem point in m_loadedPoints)
                {
                point.Selected = selected.Contains(point.MItem);
                if (point.Selected)
                    {
                    count++;
                    }
                }
            txtSelectedPoints.Text = count.ToString();
            }

        /// <summary>
        /// The points chosen in lbPoints, which lists m_loadedPoints in order.
        /// </summary>
        private BindingList<object> ChosenPoints()
            {
            return new BindingList<object>(lbPoints.SelectedIndices.Cast<int>().Select(i => (object)m_loadedPoints[i]).ToList());
            }

        /// <summary>
        /// Shows m_loadedPoints: their ids in lbPoints and under their models in treeView3, their count
        /// in OutputBox, and how many of them the document has selected.
        /// </summary>
        private void ShowLoadedPoints()
            {
            lbPoints.Items.Clear();
            lbPoints.Items.AddRange(m_loadedPoints.Select(point => (object)point.Pid).ToArray());
            treeView3.Nodes.Clear();
            foreach (Model model in Autodesk.Navisworks.Api.Application.ActiveDocument.Models)
                {
                List<ModelItem> items = model.RootItem.Descendants.ToList();
                treeView3.Nodes.Add(Path.GetFileName(model.FileName)).Nodes.AddRange(
                    m_loadedPoints.Where(point => items.Contains(point.MItem)).Select(point => new TreeNode(point.Pid)).ToArray());
                }
            OutputBox.Text = m_loadedPoints.Count + " points";
            DocSelectedItem_Changed(this, EventArgs.Empty);
            }

        private void btnShowPoints_Click(object sender, EventArgs e)
            {
            new PointOperations(m_loadedPoints).ShowPoints(ChosenPoints());
            }

        private void btnHidePoints_Click(object sender, EventArgs e)
            {
            new PointOperations(m_loadedPoints).HidePoints(ChosenPoints());
            }

        private void btnSetColor_Click(object sender, EventArgs e)
            {
            new PointOperations(m_loadedPoints).SetColor(ChosenPoints());
            }

        /// <summary>
        /// The deleted points leave the list for m_deletedItems.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
            {
            new PointOperations(m_loadedPoints).DeletePoints(ChosenPoints());
            m_deletedItems.AddRange(m_loadedPoints.Where(point => point.Deleted).Select(point => new PointEntry { Point = point }));
            m_loadedPoints.RemoveAll(point => point.Deleted);
            ShowLoadedPoints();
            }

        /// <summary>
        /// The points ticked in the list become the document's selection.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
            {
            PointListForm dialog = new PointListForm(m_loadedPoints);
            if (OpenDialog(dialog) == DialogResult.OK)
                {
                new PointOperations(m_loadedPoints).SelectPoints(new BindingList<object>(dialog.FilteredPoints.Cast<object>().ToList()));
                DocSelectedItem_Changed(sender, e);
                }
            }

        /// <summary>
        /// Edited points take their new id and contractor and are kept in m_modifiedItems.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
            {
            PointEditorForm dialog = new PointEditorForm(m_loadedPoints);
            if (OpenDialog(dialog) != DialogResult.OK)
                {
                return;
                }
            foreach (PointEntry entry in dialog.EditedItems)
                {
                entry.Point.Pid = entry.Pid;
                entry.Point.Contractor = entry.Contractor;
                entry.Point.IsModified = 1;
                }
            m_modifiedItems.AddRange(dialog.EditedItems);
            ShowLoadedPoints();
            }

        /// <summary>
        /// Keeps the named points (Include) or the others (Exclude); those left out wait in m_pendingItems.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
            {
            PointFilterForm dialog = new PointFilterForm(m_loadedPoints);
            if (OpenDialog(dialog) != DialogResult.OK)
                {
                return;
                }
            List<PointItem> named = dialog.FilteredItems.Select(entry => entry.Point).ToList();
            m_pendingItems.AddRange(m_loadedPoints.Where(point => named.Contains(point) != dialog.IsIncluding).Select(point => new PointEntry { Point = point }));
            m_loadedPoints.RemoveAll(point => named.Contains(point) != dialog.IsIncluding);
            ShowLoadedPoints();
            }

        /// <summary>
        /// The document's models, item by item.
        /// </summary>
        private void btnTreeSearch_Click(object sender, EventArgs e)
            {
            TreeEditorForm dialog = new TreeEditorForm();
            foreach (ModelItem root in Autodesk.Navisworks.Api.Application.ActiveDocument.Models.RootItems)
                {
                AddNodes(dialog.entryTree.Nodes, root);
                }
            OpenDialog(dialog);
            }

        private static void AddNodes(TreeNodeCollection nodes, ModelItem item)
            {
            TreeNode node = nodes.Add(item.DisplayName);
            foreach (ModelItem child in item.Children)
                {
                AddNodes(node.Nodes, child);
                }
            }

        /// <summary>
        /// The data of the points chosen in lbPoints.
        /// </summary>
        private void btnCMIsearch_Click(object sender, EventArgs e)
            {
            DataViewerForm dialog = new DataViewerForm();
            foreach (PointItem point in ChosenPoints())
                {
                dialog.Store.Add(new PointData { point_id = point.Pid });
                }
            OpenDialog(dialog);
            }

        /// <summary>
        /// Beside the points file: the properties of the document it names.
        /// </summary>
        private void btnFileSearch_Click(object sender, EventArgs e)
            {
            OpenDialog(new PropertiesForm(Autodesk.Navisworks.Api.Application.ActiveDocument));
            }

        private DialogResult OpenDialog(System.Windows.Forms.Form dialog)
            {
            using (dialog)
                {
                return dialog.ShowDialog(this);
                }
            }
    }
}
