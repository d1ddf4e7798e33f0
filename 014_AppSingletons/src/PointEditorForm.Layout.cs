using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointEditorForm
    {
        private void InitializeComponent()
            {
            this.dataGridView1 = new DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill, TabIndex = 0 };
            this.panel1 = new Panel { Name = "panel1", Location = new Point(12, 12), Size = new Size(460, 330), TabIndex = 0 };
            this.panel1.Controls.Add(this.dataGridView1);
            this.button1 = new Button { Name = "button1", Text = "button1", Location = new Point(12, 352), Size = new Size(90, 24), TabIndex = 1 };
            this.button2 = new Button { Name = "button2", Text = "OK", Location = new Point(286, 352), Size = new Size(90, 24), TabIndex = 2, DialogResult = DialogResult.OK };
            this.button3 = new Button { Name = "button3", Text = "Cancel", Location = new Point(382, 352), Size = new Size(90, 24), TabIndex = 3, DialogResult = DialogResult.Cancel };
            this.AcceptButton = this.button2;
            this.CancelButton = this.button3;
            this.ClientSize = new Size(484, 388);
            this.Controls.AddRange(new Control[] { this.panel1, this.button1, this.button2, this.button3 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PointEditorForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit points";
            }

        /// <summary>
        /// One row per point: its id and its contractor (its position is a WPF Point3D, not read here).
        /// </summary>
        private void InitializeGrid()
            {
            dataGridView1.Columns.Add("Pid", "Point");
            dataGridView1.Columns.Add("Contractor", "Contractor");
            }
    }
}
