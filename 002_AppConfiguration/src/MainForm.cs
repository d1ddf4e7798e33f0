/*
 * Holds the form's state and controls, which the other partial's constructors and Dispose act on.
 */
using System.Windows.Forms;

namespace App.Configuration
{
	public sealed partial class MainForm : Form
	{
		/// <summary>
		/// Set only by the bool constructor, before InitializeComponent runs; it stays false with
		/// the parameterless constructor.
		/// </summary>
		private bool bVariable;

		/// <summary>
		/// Dispose passes it to UpdaterProfile.ReleaseContainer only when disposing and non-null.
		/// </summary>
		private System.ComponentModel.IContainer grlTextbox;

		private Label label3;

		private TextBox textBox2;

		private TextBox textBox3;

		private TextBox textBox4;

		private TextBox textBox5;

		private Label label5;

		private TextBox textBox7;

		private TextBox textBox8;

		private TextBox textBox9;

		private Label label6;

		private TextBox textBox11;

		private TextBox textBox12;

		private TextBox textBox13;

		private Label label8;

		private GroupBox groupBox3;

		private Button button1;

		private Button button2;

		/// <summary>
		/// Public, unlike every other control field here.
		/// </summary>
		public TreeView NavigationTree;
	}
}
