using Autodesk.Navisworks.Api;
using System;
using System.Collections.Generic;
using System.IO;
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
        /// Wired to Load: reads the active document's points into lbPoints and its models into treeView3,
        /// then marks the selected ones.
        /// </summary>
        private void Application_ActiveDocumentChanged(object sender, EventArgs e)
            {
            Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;
            m_loadedPoints = new List<PointItem>();
            lbPoints.Items.Clear();
            treeView3.Nodes.Clear();
            foreach (Model model in doc.Models)
                {
                TreeNode node = treeView3.Nodes.Add(Path.GetFileName(model.FileName));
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
                    lbPoints.Items.Add(point.Pid);
                    node.Nodes.Add(point.Pid);
                    }
                }
            txtPointsPath.Text = doc.FileName;
            OutputBox.Text = m_loadedPoints.Count + " points";
            m_isSecondaryLoaded = true;
            m_isFirstLoad = false;
            DocSelectedItem_Changed(sender, e);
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

        private void button1_Click(object sender, EventArgs e)
            {
            OpenDialog(new PointListForm(m_loadedPoints));
            }

        private void button2_Click(object sender, EventArgs e)
            {
            OpenDialog(new PointEditorForm(m_loadedPoints));
            }

        private void button3_Click(object sender, EventArgs e)
            {
            OpenDialog(new PointFilterForm(m_loadedPoints));
            }

        private void btnTreeSearch_Click(object sender, EventArgs e)
            {
            OpenDialog(new TreeEditorForm());
            }

        private void btnCMIsearch_Click(object sender, EventArgs e)
            {
            OpenDialog(new DataViewerForm());
            }

        private void btnFileSearch_Click(object sender, EventArgs e)
            {
            OpenDialog(new PropertiesForm());
            }

        private void OpenDialog(System.Windows.Forms.Form dialog)
            {
            using (dialog)
                {
                dialog.ShowDialog(this);
                }
            }
    }
}
