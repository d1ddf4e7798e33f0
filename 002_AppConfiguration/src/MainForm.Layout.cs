using System.Drawing;
using System.Windows.Forms;

namespace App.Configuration
{
	public sealed partial class MainForm
	{
		private void InitializeComponent()
		{
			this.grlTextbox = new System.ComponentModel.Container();
			this.groupBox3 = new GroupBox { Name = "groupBox3", Location = new Point(12, 8), Size = new Size(460, 130), TabIndex = 0 };
			this.label3 = new Label { Name = "label3", Text = "First", Location = new Point(8, 22), AutoSize = true };
			this.textBox2 = new TextBox { Name = "textBox2", Location = new Point(80, 19), Size = new Size(86, 20), TabIndex = 0 };
			this.textBox3 = new TextBox { Name = "textBox3", Location = new Point(172, 19), Size = new Size(86, 20), TabIndex = 1 };
			this.textBox4 = new TextBox { Name = "textBox4", Location = new Point(264, 19), Size = new Size(86, 20), TabIndex = 2 };
			this.textBox5 = new TextBox { Name = "textBox5", Location = new Point(356, 19), Size = new Size(86, 20), TabIndex = 3 };
			this.label5 = new Label { Name = "label5", Text = "Second", Location = new Point(8, 48), AutoSize = true };
			this.textBox7 = new TextBox { Name = "textBox7", Location = new Point(80, 45), Size = new Size(86, 20), TabIndex = 4 };
			this.textBox8 = new TextBox { Name = "textBox8", Location = new Point(172, 45), Size = new Size(86, 20), TabIndex = 5 };
			this.textBox9 = new TextBox { Name = "textBox9", Location = new Point(264, 45), Size = new Size(86, 20), TabIndex = 6 };
			this.label6 = new Label { Name = "label6", Text = "Third", Location = new Point(8, 74), AutoSize = true };
			this.textBox11 = new TextBox { Name = "textBox11", Location = new Point(80, 71), Size = new Size(86, 20), TabIndex = 7 };
			this.textBox12 = new TextBox { Name = "textBox12", Location = new Point(172, 71), Size = new Size(86, 20), TabIndex = 8 };
			this.textBox13 = new TextBox { Name = "textBox13", Location = new Point(264, 71), Size = new Size(86, 20), TabIndex = 9 };
			this.label8 = new Label { Name = "label8", Text = "Fourth", Location = new Point(8, 100), AutoSize = true };
			this.groupBox3.Controls.AddRange(new Control[] { this.label3, this.textBox2, this.textBox3, this.textBox4, this.textBox5, this.label5, this.textBox7, this.textBox8, this.textBox9, this.label6, this.textBox11, this.textBox12, this.textBox13, this.label8 });
			this.NavigationTree = new TreeView { Name = "NavigationTree", Location = new Point(12, 146), Size = new Size(460, 200), TabIndex = 1 };
			this.button1 = new Button { Name = "button1", Text = "OK", Location = new Point(286, 354), Size = new Size(90, 24), TabIndex = 2, DialogResult = DialogResult.OK };
			this.button2 = new Button { Name = "button2", Text = "Cancel", Location = new Point(382, 354), Size = new Size(90, 24), TabIndex = 3, DialogResult = DialogResult.Cancel };
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new Size(484, 390);
			this.Controls.AddRange(new Control[] { this.groupBox3, this.NavigationTree, this.button1, this.button2 });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "MainForm";
		}
	}
}
