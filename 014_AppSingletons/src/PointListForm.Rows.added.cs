using System;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointListForm
    {
        /// <summary>
        /// One row per point: its id, ticked where the point is selected.
        /// </summary>
        protected override void OnLoad(EventArgs e)
            {
            dataGridView1.AddPoints(m_allPoints, point => new object[] { point.Pid, point.Selected });
            base.OnLoad(e);
            }

        /// <summary>
        /// The ticked points are the FilteredPoints.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
            {
            m_filteredPoints = dataGridView1.PointRows().Where(row => Convert.ToBoolean(row.Cells[1].Value)).Select(row => (PointItem)row.Tag).ToList();
            base.OnFormClosing(e);
            }
    }
}
