using System.Windows.Forms;

namespace BraneVo
{
	/// <summary>The message boxes the BOM commands show.</summary>
	public static class Windows
	{
		public static DialogResult MessageBox(string text) => System.Windows.Forms.MessageBox.Show(text);
		public static DialogResult MessageBox(string text, string caption, MessageBoxButtons buttons) => System.Windows.Forms.MessageBox.Show(text, caption, buttons);
	}
}
