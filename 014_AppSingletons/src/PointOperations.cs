/*
 * Runs batch actions on points in the active Navisworks document: hide, show, select, recolor,
 * delete, and picking out entries whose model item no longer passes the point check. Each action
 * takes a BindingList whose entries must be PointItem objects. Most actions gather the model items
 * into one collection and hand it to a single document or helper call, so the batch is applied
 * together. Deletion works point by point and reports a count.
 */
using Autodesk.Navisworks.Api;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Singletons
{
    internal sealed class PointOperations
    {
        private List<PointItem> m_points;
        private List<PointItem> m_selectedPoints;

        public PointOperations(List<PointItem> points)
            {
            // Keeps the caller's list itself, not a copy.
            m_points = points;
            }

        public void HidePoints(BindingList<object> parameters)
            {
            ModelItemCollection items = new ModelItemCollection();
            foreach (object parameter in parameters)
                {
                // The as-cast yields null for any entry that is not a PointItem, so callers must
                // pass only PointItem objects.
                PointItem point = parameter as PointItem;
                items.Add(point.MItem);
                }
            // Passing true hides the whole collection in one call; ShowPoints passes false to
            // reverse it.
            Autodesk.Navisworks.Api.Application.ActiveDocument.Models.SetHidden(items, true);
            }

        public void ShowPoints(BindingList<object> parameters)
            {
            ModelItemCollection items = new ModelItemCollection();
            foreach (object parameter in parameters)
                {
                PointItem point = parameter as PointItem;
                items.Add(point.MItem);
                }
            Autodesk.Navisworks.Api.Application.ActiveDocument.Models.SetHidden(items, false);
            }

        public void SelectPoints(BindingList<object> parameters)
            {
            ModelItemCollection items = new ModelItemCollection();
            foreach (object parameter in parameters)
                {
                PointItem point = parameter as PointItem;
                items.Add(point.MItem);
                }
            SelectionHelper.SelectItems(items);
            }

        public void SetColor(BindingList<object> parameters)
            {
            ColorDialog dialog = new ColorDialog();
            // A cancelled dialog leaves every color untouched.
            if (dialog.ShowDialog() != DialogResult.OK)
                {
                return;
                }
            System.Drawing.Color picked = dialog.Color;
            // Converts the dialog's System.Drawing byte channels to a Navisworks color; for
            // example, 0, 128, 255 carries over unchanged.
            Color color = Color.FromByteRGB(picked.R, picked.G, picked.B);
            ModelItemCollection items = new ModelItemCollection();
            foreach (object parameter in parameters)
                {
                PointItem point = parameter as PointItem;
                items.Add(point.MItem);
                }
            Autodesk.Navisworks.Api.Application.ActiveDocument.Models.OverridePermanentColor(items, color);
            }

        public void DeletePoints(BindingList<object> parameters)
            {
            int count = 0;
            foreach (object parameter in parameters)
                {
                PointItem point = parameter as PointItem;
                // Only points that pass CanDelete are removed and counted; the rest are skipped
                // without notice.
                if (point.CanDelete())
                    {
                    ModelFiles.DeletePoint(point);
                    count++;
                    }
                }
            // The count is shown followed by a resource text; passing 7 points of which 5 are
            // deletable shows 5.
            MessageBox.Show(count.ToString() + Resources.GetString(8003));
            }

        public List<object> DelList(BindingList<object> parameters)
            {
            List<object> result = new List<object>();
            foreach (object parameter in parameters)
                {
                // A new PointItem serves only as the checker; its constructor reads the active
                // document's units, and one is built per entry.
                PointItem checker = new PointItem();
                PointItem point = parameter as PointItem;
                // Keeps the entries whose model item fails IsPointItem, in input order; three
                // entries with one failing give a one-item list.
                if (!checker.IsPointItem(point.MItem))
                    {
                    result.Add(parameter);
                    }
                }
            return result;
            }

        public List<PointItem> SelectedPoints
            {
            get
                {
                return m_selectedPoints;
                }
            set
                {
                m_selectedPoints = value;
                }
            }
    }
}
