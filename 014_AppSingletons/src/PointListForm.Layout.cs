using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointListForm
    {
        private void InitializeComponent()
            {
            this.label1 = new Label { Name = "label1", Text = "List", Location = new Point(12, 15), AutoSize = true };
            this.comboBox1 = new ComboBox { Name = "comboBox1", Location = new Point(60, 12), Size = new Size(260, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 0 };
            this.dataGridView1 = new DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill, AllowUserToAddRows = false, TabIndex = 1 };
            this.dataGridView1.Columns.Add("Pid", "Point");
            this.dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Selected", HeaderText = "Selected" });
            this.panel1 = new Panel { Name = "panel1", Location = new Point(12, 42), Size = new Size(460, 300), TabIndex = 1 };
            this.panel1.Controls.Add(this.dataGridView1);
            this.button1 = new Button { Name = "button1", Text = "button1", Location = new Point(12, 352), Size = new Size(90, 24), TabIndex = 2 };
            this.button2 = new Button { Name = "button2", Text = "OK", Location = new Point(286, 352), Size = new Size(90, 24), TabIndex = 3, DialogResult = DialogResult.OK };
            this.button3 = new Button { Name = "button3", Text = "Cancel", Location = new Point(382, 352), Size = new Size(90, 24), TabIndex = 4, DialogResult = DialogResult.Cancel };
            this.AcceptButton = this.button2;
            this.CancelButton = this.button3;
            this.ClientSize = new Size(484, 388);
            this.Controls.AddRange(new Control[] { this.label1, this.comboBox1, this.panel1, this.button1, this.button2, this.button3 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PointListForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Point lists";
            }
    }
}
