using System;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointFilterForm
    {
        protected override void OnLoad(EventArgs e)
            {
            foreach (PointItem point in m_sourcePoints)
                {
                dataGridView1.Rows.Add(point.Pid);
                }
            base.OnLoad(e);
            }

        /// <summary>
        /// The ticked points are the FilteredItems.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
            {
            m_filteredItems = m_sourcePoints.Where((point, i) => Convert.ToBoolean(dataGridView1[1, i].Value)).Select(point => new PointEntry { Point = point }).ToList();
            base.OnFormClosing(e);
            }
    }
}
