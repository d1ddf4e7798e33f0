using System.Windows.Forms;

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
