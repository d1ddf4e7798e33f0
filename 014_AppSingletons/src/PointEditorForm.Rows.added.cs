using System;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointEditorForm
    {
        protected override void OnLoad(EventArgs e)
            {
            foreach (PointItem point in m_points)
                {
                dataGridView1.Rows.Add(point.Pid, point.Contractor);
                }
            base.OnLoad(e);
            }

        /// <summary>
        /// The rows whose id or contractor differ from their point's are the EditedItems.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
            {
            m_editedItems = m_points.Select((point, i) => new PointEntry { Point = point, Pid = Convert.ToString(dataGridView1[0, i].Value), Contractor = Convert.ToString(dataGridView1[1, i].Value) })
                .Where(entry => entry.Pid != entry.Point.Pid || entry.Contractor != entry.Point.Contractor).ToList();
            base.OnFormClosing(e);
            }
    }
}
