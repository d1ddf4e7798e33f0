using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class DataViewerForm
    {
        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill, TabIndex = 0 };
            this.label1 = new Label { Name = "label1", Text = "Name", Location = new Point(4, 8), AutoSize = true };
            this.textBox1 = new TextBox { Name = "textBox1", Location = new Point(4, 26), Size = new Size(180, 20), TabIndex = 0 };
            this.button1 = new Button { Name = "button1", Text = "button1", Size = new Size(86, 24), TabIndex = 1 };
            this.button2 = new Button { Name = "button2", Text = "button2", Size = new Size(86, 24), TabIndex = 2 };
            this.button3 = new Button { Name = "button3", Text = "button3", Size = new Size(86, 24), TabIndex = 3 };
            this.flowLayoutPanel1 = new FlowLayoutPanel { Name = "flowLayoutPanel1", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            this.flowLayoutPanel1.Controls.AddRange(new Control[] { this.button1, this.button2, this.button3 });
            this.splitContainer2 = new SplitContainer { Name = "splitContainer2", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.splitContainer2.Panel1.Controls.AddRange(new Control[] { this.label1, this.textBox1 });
            this.splitContainer2.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer1 = new SplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill };
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.panel1 = new Panel { Name = "panel1", Location = new Point(12, 12), Size = new Size(745, 480), TabIndex = 0 };
            this.panel1.Controls.Add(this.splitContainer1);
            this.label2 = new Label { Name = "label2", Text = "label2", Anchor = AnchorStyles.Left, AutoSize = true };
            this.button4 = new Button { Name = "button4", Text = "button4", Size = new Size(86, 24), TabIndex = 1 };
            this.SaveButton = new Button { Name = "SaveButton", Text = "Save", Size = new Size(86, 24), TabIndex = 2, DialogResult = DialogResult.OK };
            this.button5 = new Button { Name = "button5", Text = "Close", Size = new Size(86, 24), TabIndex = 3, DialogResult = DialogResult.Cancel };
            this.tableLayoutPanel1 = new TableLayoutPanel { Name = "tableLayoutPanel1", Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1 };
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button4, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.SaveButton, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.button5, 3, 0);
            this.panel2 = new Panel { Name = "panel2", Dock = DockStyle.Bottom, Height = 40, TabIndex = 1 };
            this.panel2.Controls.Add(this.tableLayoutPanel1);
            this.AcceptButton = this.SaveButton;
            this.CancelButton = this.button5;
            this.ClientSize = new Size(784, 561);
            this.Controls.AddRange(new Control[] { this.panel1, this.panel2 });
            this.Name = "DataViewerForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Data";
            }

        /// <summary>
        /// Two columns: an item's name and its value.
        /// </summary>
        private void InitializeGrid()
            {
            dataGridView1.Columns.Add("Name", "Name");
            dataGridView1.Columns.Add("Value", "Value");
            }
    }
}
