using System.Windows.Forms;

namespace Hangers;

internal sealed partial class AboutForm
{
	/// <summary>Title, version, copyright and company from the assembly; the licence host's product below.</summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanel1 = new TableLayoutPanel();
		this.label1 = new Label();
		this.label2 = new Label();
		this.label3 = new Label();
		this.label4 = new Label();
		this.richTextBox1 = new RichTextBox();
		this.button1 = new Button();
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.tableLayoutPanel1.Dock = DockStyle.Fill;
		this.tableLayoutPanel1.ColumnCount = 1;
		this.label1.Name = "label1";
		this.label1.Text = this.AssemblyTitle;
		this.label2.Name = "label2";
		this.label2.Text = "Version " + this.Version;
		this.label3.Name = "label3";
		this.label3.Text = this.Copyright;
		this.label4.Name = "label4";
		this.label4.Text = this.Company;
		this.richTextBox1.Name = "richTextBox1";
		this.richTextBox1.ReadOnly = true;
		this.richTextBox1.Text = this.Description;
		this.button1.Name = "button1";
		this.button1.Text = "OK";
		this.button1.DialogResult = DialogResult.OK;
		this.tableLayoutPanel1.Controls.AddRange(new Control[] { this.label1, this.label2, this.label3, this.label4, this.richTextBox1, this.button1 });
		this.ClientSize = new System.Drawing.Size(360, 260);
		this.Controls.Add(this.tableLayoutPanel1);
		this.AcceptButton = this.button1;
		this.Name = "AboutForm";
		this.Text = "About " + this.AssemblyTitle;
	}
}
