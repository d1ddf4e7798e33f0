using System;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointEditorForm
    {
        protected override void OnLoad(EventArgs e)
            {
            dataGridView1.AddPoints(m_points, point => new object[] { point.Pid, point.Contractor });
            base.OnLoad(e);
            }

        /// <summary>
        /// The rows whose id or contractor differ from their point's are the EditedItems.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
            {
            m_editedItems = dataGridView1.PointRows().Select(row => new PointEntry { Point = (PointItem)row.Tag, Pid = Convert.ToString(row.Cells[0].Value), Contractor = Convert.ToString(row.Cells[1].Value) })
                .Where(entry => entry.Pid != entry.Point.Pid || entry.Contractor != entry.Point.Contractor).ToList();
            base.OnFormClosing(e);
            }
    }
}
