/*
 * Collects a project name, an optional file from the grid's first row and a file path from
 * textBox2. Clicking button1 hands them to the createProjectAsync delegate, which the caller must
 * assign beforehand. The Union2 result decides the outcome: a file closes the dialog with OK, and
 * an Exception is shown in a message box.
 */
using JalreTec;
using SharedUtils;
using System;
using System.Windows.Forms;

namespace Authentication
{
    public sealed partial class ProjectCreateForm : Form
    {
		public Func<string, Maybe<System.IO.FileInfo>, System.IO.FileInfo, Union2<Maybe<System.IO.FileInfo>, Exception>> createProjectAsync;
		/// <summary>
		/// Has the same shape as createProjectAsync; Create calls only createProjectAsync.
		/// </summary>
		public Func<string, Maybe<System.IO.FileInfo>, System.IO.FileInfo, Union2<Maybe<System.IO.FileInfo>, Exception>> createProjectFallback;

		private System.ComponentModel.IContainer components;
		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private Label label1;
		private Label label2;
		private TextBox textBox1;
		private Button button1;
		private Button button2;
		private GroupBox groupBox1;
		private SplitContainer splitContainer1;
		private Button button3;
		private Button button4;
		private Label label3;
		private DataGridView dataGridView1;
		private Panel panel1;
		private Button button5;
		private TextBox textBox2;
		private Label label4;
		private Panel panel2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

		public ProjectCreateForm()
        {
            InitializeComponent();
            this.button1.Click += (s, e) => Create();
        }

        /// <summary>
        /// Calls createProjectAsync with the name, the first listed file (if any) and the chosen
        /// file. An Exception, or a File box that names no file, is shown; a file closes the dialog with OK.
        /// </summary>
        private void Create()
        {
            // Only row 0, cell 0 is read, as a string; with no rows, an empty Maybe is passed.
            var listed = this.dataGridView1.Rows.Count > 0 ? Maybe<string>.From(this.dataGridView1.Rows[0].Cells[0].Value as string).Map(f => new System.IO.FileInfo(f)) : new Maybe<System.IO.FileInfo>();
            Union2<Maybe<System.IO.FileInfo>, Exception> result;
            try
            {
                // FileInfo throws ArgumentException for an empty path, so an empty File box lands
                // in the catch below. ArgumentExceptions from the delegate are caught too, while
                // other exception types propagate.
                result = this.createProjectAsync(this.textBox1.Text, listed, new System.IO.FileInfo(this.textBox2.Text));
            }
            catch (ArgumentException ex)
            {
                // The caught exception becomes the union's Exception case, so it is reported like
                // a returned one.
                result = ex;
            }
            // An empty Maybe matches () => null, so the dialog stays open with no message.
            result.Match<object>(
                file => file.Match<object>(f => this.DialogResult = DialogResult.OK, () => null),
                ex => MessageBox.Show(ex.Message, this.Text));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
