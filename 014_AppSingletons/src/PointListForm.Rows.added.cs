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
            foreach (PointItem point in m_allPoints)
                {
                dataGridView1.Rows.Add(point.Pid, point.Selected);
                }
            base.OnLoad(e);
            }

        /// <summary>
        /// The ticked points are the FilteredPoints.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
            {
            m_filteredPoints = m_allPoints.Where((point, i) => Convert.ToBoolean(dataGridView1[1, i].Value)).ToList();
            base.OnFormClosing(e);
            }
    }
}
