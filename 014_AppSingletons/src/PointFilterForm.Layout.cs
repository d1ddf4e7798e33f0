using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointFilterForm
    {
        private void InitializeComponent()
            {
            this.groupBox1 = new GroupBox { Name = "groupBox1", Text = "Points named below", Location = new Point(12, 8), Size = new Size(460, 46), TabIndex = 0 };
            this.rbtnInclude = new RadioButton { Name = "rbtnInclude", Text = "Include", Location = new Point(10, 18), AutoSize = true, TabIndex = 0 };
            this.rbtnExclude = new RadioButton { Name = "rbtnExclude", Text = "Exclude", Location = new Point(120, 18), AutoSize = true, TabIndex = 1 };
            this.groupBox1.Controls.AddRange(new Control[] { this.rbtnInclude, this.rbtnExclude });
            this.dataGridView1 = new DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill, TabIndex = 0 };
            this.panel1 = new Panel { Name = "panel1", Location = new Point(12, 62), Size = new Size(460, 280), TabIndex = 1 };
            this.panel1.Controls.Add(this.dataGridView1);
            this.button1 = new Button { Name = "button1", Text = "button1", Location = new Point(12, 352), Size = new Size(90, 24), TabIndex = 2 };
            this.button2 = new Button { Name = "button2", Text = "OK", Location = new Point(286, 352), Size = new Size(90, 24), TabIndex = 3, DialogResult = DialogResult.OK };
            this.button3 = new Button { Name = "button3", Text = "Cancel", Location = new Point(382, 352), Size = new Size(90, 24), TabIndex = 4, DialogResult = DialogResult.Cancel };
            this.AcceptButton = this.button2;
            this.CancelButton = this.button3;
            this.ClientSize = new Size(484, 388);
            this.Controls.AddRange(new Control[] { this.groupBox1, this.panel1, this.button1, this.button2, this.button3 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PointFilterForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filter points";
            }

        /// <summary>
        /// The ids of the points, each ticked where it is to be included or excluded.
        /// </summary>
        private void InitializeGrid()
            {
            dataGridView1.Columns.Add("Pid", "Point");
            dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Named", HeaderText = "Named" });
            }
    }
}
