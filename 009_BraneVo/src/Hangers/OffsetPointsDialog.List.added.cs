using System.Windows.Forms;
using System;

namespace Hangers
{
	public sealed partial class OffsetPointsDialog
	{
		/// <summary>How many entries the list lets the user pick.</summary>
		public SelectionMode SelectionMode
		{
			get => listBox1.SelectionMode;
			set => listBox1.SelectionMode = value;
		}
	}
}

namespace Hangers
{
	public sealed partial class OffsetPointsDialog
	{
		/// <summary>The number of columns the list shows its entries in.</summary>
		public int ColumnCount
		{
			get => listBox1.MultiColumn ? Math.Max(1, listBox1.Width / listBox1.ColumnWidth) : 1;
			set
			{
				listBox1.MultiColumn = value > 1;
				if (value > 1) listBox1.ColumnWidth = listBox1.Width / value;
			}
		}
	}
}
