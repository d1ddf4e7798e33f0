using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace App.Singletons
{
    /// <summary>
    /// The point dialogs' grid rows, each tagged with the point it shows, so a result read back
    /// follows its point however the grid is sorted.
    /// </summary>
    internal static class PointGridRows
    {
        /// <summary>
        /// Adds one row per point, of the cells given for it, tagged with the point.
        /// </summary>
        public static void AddPoints(this DataGridView grid, IEnumerable<PointItem> points, Func<PointItem, object[]> cells)
            {
            foreach (PointItem point in points)
                {
                grid.Rows[grid.Rows.Add(cells(point))].Tag = point;
                }
            }

        /// <summary>
        /// The rows that show a point, in the grid's present order.
        /// </summary>
        public static IEnumerable<DataGridViewRow> PointRows(this DataGridView grid)
            {
            return grid.Rows.Cast<DataGridViewRow>().Where(row => row.Tag is PointItem);
            }
    }
}
