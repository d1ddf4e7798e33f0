namespace Authentication
{
    public sealed partial class ProjectCreateForm
    {
        private void InitializeComponent()
        {
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button5 = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // groupBox1: create a new project or update an existing one
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Text = "New";
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(10, 18);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Text = "Update";
            this.radioButton2.Location = new System.Drawing.Point(120, 18);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Height = 48;
            // panel1: name and file
            this.label1.Name = "label1";
            this.label1.Text = "Name";
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.textBox1.Name = "textBox1";
            this.textBox1.Location = new System.Drawing.Point(80, 8);
            this.textBox1.Size = new System.Drawing.Size(300, 20);
            this.label4.Name = "label4";
            this.label4.Text = "File";
            this.label4.Location = new System.Drawing.Point(10, 38);
            this.label4.Size = new System.Drawing.Size(60, 20);
            this.textBox2.Name = "textBox2";
            this.textBox2.Location = new System.Drawing.Point(80, 36);
            this.textBox2.Size = new System.Drawing.Size(260, 20);
            this.button5.Name = "button5";
            this.button5.Text = "...";
            this.button5.Location = new System.Drawing.Point(346, 35);
            this.button5.Size = new System.Drawing.Size(34, 22);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.textBox2);
            this.panel1.Controls.Add(this.button5);
            this.panel1.Name = "panel1";
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Height = 66;
            // splitContainer1: file list, then its buttons
            this.label3.Name = "label3";
            this.label3.Text = "Files";
            this.label3.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.HeaderText = "File";
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.dataGridViewTextBoxColumn1 });
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.button3.Name = "button3";
            this.button3.Text = "Add";
            this.button3.Location = new System.Drawing.Point(4, 20);
            this.button4.Name = "button4";
            this.button4.Text = "Remove";
            this.button4.Location = new System.Drawing.Point(4, 50);
            this.splitContainer1.Panel2.Controls.Add(this.button3);
            this.splitContainer1.Panel2.Controls.Add(this.button4);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Size = new System.Drawing.Size(390, 206);
            this.splitContainer1.SplitterDistance = 300;
            // panel2: status and OK / Cancel
            this.label2.Name = "label2";
            this.label2.Location = new System.Drawing.Point(10, 12);
            this.label2.Size = new System.Drawing.Size(200, 20);
            this.button1.Name = "button1";
            this.button1.Text = "Create";
            this.button1.Location = new System.Drawing.Point(224, 8);
            this.button2.Name = "button2";
            this.button2.Text = "Cancel";
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(305, 8);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.button2);
            this.panel2.Name = "panel2";
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Height = 40;
            // ProjectCreateForm
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(390, 360);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox1);
            this.Name = "ProjectCreateForm";
            this.Text = "Project";
            this.groupBox1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
