using System;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointFilterForm
    {
        protected override void OnLoad(EventArgs e)
            {
            dataGridView1.AddPoints(m_sourcePoints, point => new object[] { point.Pid });
            base.OnLoad(e);
            }

        /// <summary>
        /// The ticked points are the FilteredItems.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
            {
            m_filteredItems = dataGridView1.PointRows().Where(row => Convert.ToBoolean(row.Cells[1].Value)).Select(row => new PointEntry { Point = (PointItem)row.Tag }).ToList();
            base.OnFormClosing(e);
            }
    }
}
