using System.Drawing;
using System.Windows.Forms;

namespace Authentication
{
    public sealed partial class MainForm
    {
        // Controls in the order of the fields; 018's UploadForm names the twin of each.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.radioButton1 = new RadioButton { Name = "radioButton1", Text = "Title", Checked = true, Location = new Point(10, 18) };
            this.radioButton2 = new RadioButton { Name = "radioButton2", Text = "File", Location = new Point(120, 18) };
            this.label1 = new Label { Name = "label1", Location = new Point(230, 20), Size = new Size(150, 20) };
            this.label2 = new Label { Name = "label2", Text = "Source", Location = new Point(10, 48), Size = new Size(70, 20) };
            this.textBox1 = new TextBox { Name = "textBox1", Location = new Point(90, 46), Size = new Size(420, 20) };
            this.button1 = new Button { Name = "button1", Text = "...", Location = new Point(516, 45), Size = new Size(34, 22) };
            this.button2 = new Button { Name = "button2", Text = "...", Location = new Point(516, 75), Size = new Size(34, 22) };
            this.textBox2 = new TextBox { Name = "textBox2", Location = new Point(90, 76), Size = new Size(420, 20) };
            this.label3 = new Label { Name = "label3", Text = "Main file", Location = new Point(10, 78), Size = new Size(70, 20) };
            this.button3 = new Button { Name = "button3", Text = "BULK", Location = new Point(480, 40), Size = new Size(75, 23) };
            this.groupBox1 = new GroupBox { Name = "groupBox1", Dock = DockStyle.Top, Height = 110 };
            this.splitContainer1 = new SplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.button4 = new Button { Name = "button4", Text = "Add", Dock = DockStyle.Right };
            this.button5 = new Button { Name = "button5", Text = "Remove", Dock = DockStyle.Right };
            this.button6 = new Button { Name = "button6", Text = "Add", Dock = DockStyle.Right };
            this.button7 = new Button { Name = "button7", Text = "Remove", Dock = DockStyle.Right };
            this.label4 = new Label { Name = "label4", Text = "Files", Dock = DockStyle.Top };
            this.dataGridView1 = new DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill, AllowUserToAddRows = false };
            this.label5 = new Label { Name = "label5", Text = "Attachments", Dock = DockStyle.Top };
            this.dataGridView2 = new DataGridView { Name = "dataGridView2", Dock = DockStyle.Fill, AllowUserToAddRows = false };
            this.panel1 = new Panel { Name = "panel1", Dock = DockStyle.Fill };
            this.groupBox2 = new GroupBox { Name = "groupBox2", Dock = DockStyle.Bottom, Height = 70, Visible = false };
            this.checkBox1 = new CheckBox { Name = "checkBox1", Location = new Point(10, 18) };
            this.checkBox2 = new CheckBox { Name = "checkBox2", Location = new Point(120, 18) };
            this.checkBox3 = new CheckBox { Name = "checkBox3", Location = new Point(230, 18) };
            this.checkBox4 = new CheckBox { Name = "checkBox4", Location = new Point(340, 18) };
            this.textBox3 = new TextBox { Name = "textBox3", Location = new Point(10, 42), Size = new Size(540, 20) };
            this.groupBox3 = new GroupBox { Name = "groupBox3", Dock = DockStyle.Bottom, Height = 48 };
            this.radioButton3 = new RadioButton { Name = "radioButton3", Text = "1", Checked = true, Location = new Point(10, 18), Width = 100 };
            this.radioButton4 = new RadioButton { Name = "radioButton4", Text = "2", Location = new Point(120, 18), Width = 100 };
            this.radioButton5 = new RadioButton { Name = "radioButton5", Text = "3", Location = new Point(230, 18), Width = 100 };
            this.radioButton6 = new RadioButton { Name = "radioButton6", Text = "4", Location = new Point(340, 18), Width = 100 };
            this.radioButton7 = new RadioButton { Name = "radioButton7", Text = "5", Location = new Point(450, 18), Width = 100 };
            this.label6 = new Label { Name = "label6", Location = new Point(10, 74), Size = new Size(380, 20) };
            this.checkBox5 = new CheckBox { Name = "checkBox5", Location = new Point(400, 72) };
            this.button8 = new Button { Name = "button8", Text = "...", Location = new Point(436, 9), Size = new Size(34, 22) };
            this.textBox4 = new TextBox { Name = "textBox4", Location = new Point(90, 10), Size = new Size(340, 20) };
            this.label7 = new Label { Name = "label7", Text = "Output folder", Location = new Point(10, 12), Size = new Size(80, 20) };
            this.button9 = new Button { Name = "button9", Text = "Skip", Location = new Point(480, 40), Size = new Size(75, 23), Visible = false };
            this.panel2 = new Panel { Name = "panel2", Dock = DockStyle.Bottom, Height = 100 };
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn { Name = "dataGridViewTextBoxColumn1", HeaderText = "File", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.dataGridViewComboBoxColumn1 = new DataGridViewComboBoxColumn { Name = "dataGridViewComboBoxColumn1", HeaderText = "Type" };
            this.dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn { Name = "dataGridViewCheckBoxColumn1", HeaderText = "Upload" };
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn { Name = "dataGridViewTextBoxColumn2", HeaderText = "File", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.dataGridViewComboBoxColumn2 = new DataGridViewComboBoxColumn { Name = "dataGridViewComboBoxColumn2", HeaderText = "Name" };
            this.dataGridViewComboBoxColumn3 = new DataGridViewComboBoxColumn { Name = "dataGridViewComboBoxColumn3", HeaderText = "Type" };
            this.dataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn { Name = "dataGridViewCheckBoxColumn2", HeaderText = "Upload" };
            this.SuspendLayout();
            this.groupBox1.Controls.AddRange(new Control[] { this.radioButton1, this.radioButton2, this.label1, this.label2, this.textBox1, this.button1, this.label3, this.textBox2, this.button2 });
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextBoxColumn1, this.dataGridViewComboBoxColumn1, this.dataGridViewCheckBoxColumn1 });
            this.dataGridView2.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextBoxColumn2, this.dataGridViewComboBoxColumn2, this.dataGridViewComboBoxColumn3, this.dataGridViewCheckBoxColumn2 });
            this.splitContainer1.Panel1.Controls.AddRange(new Control[] { this.dataGridView1, this.button5, this.button4, this.label4 });
            this.splitContainer1.Panel2.Controls.AddRange(new Control[] { this.dataGridView2, this.button7, this.button6, this.label5 });
            this.panel1.Controls.Add(this.splitContainer1);
            this.groupBox2.Controls.AddRange(new Control[] { this.checkBox1, this.checkBox2, this.checkBox3, this.checkBox4, this.textBox3 });
            this.groupBox3.Controls.AddRange(new Control[] { this.radioButton3, this.radioButton4, this.radioButton5, this.radioButton6, this.radioButton7 });
            this.panel2.Controls.AddRange(new Control[] { this.label7, this.textBox4, this.button8, this.button3, this.button9, this.label6, this.checkBox5 });
            this.ClientSize = new Size(570, 560);
            this.Controls.AddRange(new Control[] { this.panel1, this.groupBox3, this.groupBox2, this.panel2, this.groupBox1 });
            this.Name = "MainForm";
            this.ResumeLayout(false);
        }
    }
}
