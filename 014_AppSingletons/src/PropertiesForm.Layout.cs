using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PropertiesForm
    {
        /// <summary>
        /// The captions of the pages and fields are not in the code; each shows its control's name.
        /// </summary>
        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new ToolTip(this.components);
            this.tabPage1 = new TabPage { Name = "tabPage1", Text = "tabPage1", Padding = new Padding(3) };
            this.tabPage2 = new TabPage { Name = "tabPage2", Text = "tabPage2", Padding = new Padding(3) };
            this.tabPage3 = new TabPage { Name = "tabPage3", Text = "tabPage3", Padding = new Padding(3) };
            this.tabPage4 = new TabPage { Name = "tabPage4", Text = "tabPage4", Padding = new Padding(3) };
            this.tabPage5 = new TabPage { Name = "tabPage5", Text = "tabPage5", Padding = new Padding(3) };
            this.tabPage6 = new TabPage { Name = "tabPage6", Text = "tabPage6", Padding = new Padding(3) };
            this.tabPage7 = new TabPage { Name = "tabPage7", Text = "tabPage7", Padding = new Padding(3) };
            this.tabPage8 = new TabPage { Name = "tabPage8", Text = "tabPage8", Padding = new Padding(3) };
            this.tabPage9 = new TabPage { Name = "tabPage9", Text = "tabPage9", Padding = new Padding(3) };
            this.tabPage10 = new TabPage { Name = "tabPage10", Text = "tabPage10", Padding = new Padding(3) };
            this.tabPage11 = new TabPage { Name = "tabPage11", Text = "tabPage11", Padding = new Padding(3) };
            this.label1 = new Label { Name = "label1", Text = "label1", Location = new Point(6, 8), AutoSize = true };
            this.textBox1 = new TextBox { Name = "textBox1", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 0 };
            this.label2 = new Label { Name = "label2", Text = "label2", Location = new Point(6, 8), AutoSize = true };
            this.textBox2 = new TextBox { Name = "textBox2", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 1 };
            this.splitContainer1 = new SplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill };
            this.splitContainer1.Panel1.Controls.AddRange(new Control[] { this.label1, this.textBox1 });
            this.splitContainer1.Panel2.Controls.AddRange(new Control[] { this.label2, this.textBox2 });
            this.tabPage1.Controls.Add(this.splitContainer1);
            this.label3 = new Label { Name = "label3", Text = "label3", Location = new Point(6, 8), AutoSize = true };
            this.textBox3 = new TextBox { Name = "textBox3", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 0 };
            this.label4 = new Label { Name = "label4", Text = "label4", Location = new Point(6, 8), AutoSize = true };
            this.textBox4 = new TextBox { Name = "textBox4", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 1 };
            this.splitContainer2 = new SplitContainer { Name = "splitContainer2", Dock = DockStyle.Fill };
            this.splitContainer2.Panel1.Controls.AddRange(new Control[] { this.label3, this.textBox3 });
            this.splitContainer2.Panel2.Controls.AddRange(new Control[] { this.label4, this.textBox4 });
            this.tabPage2.Controls.Add(this.splitContainer2);
            this.label5 = new Label { Name = "label5", Text = "label5", Location = new Point(6, 8), AutoSize = true };
            this.textBox5 = new TextBox { Name = "textBox5", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 0 };
            this.label6 = new Label { Name = "label6", Text = "label6", Location = new Point(6, 8), AutoSize = true };
            this.textBox6 = new TextBox { Name = "textBox6", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 1 };
            this.splitContainer3 = new SplitContainer { Name = "splitContainer3", Dock = DockStyle.Fill };
            this.splitContainer3.Panel1.Controls.AddRange(new Control[] { this.label5, this.textBox5 });
            this.splitContainer3.Panel2.Controls.AddRange(new Control[] { this.label6, this.textBox6 });
            this.tabPage3.Controls.Add(this.splitContainer3);
            this.label7 = new Label { Name = "label7", Text = "label7", Location = new Point(6, 8), AutoSize = true };
            this.textBox7 = new TextBox { Name = "textBox7", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 0 };
            this.label8 = new Label { Name = "label8", Text = "label8", Location = new Point(6, 8), AutoSize = true };
            this.textBox8 = new TextBox { Name = "textBox8", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 1 };
            this.splitContainer4 = new SplitContainer { Name = "splitContainer4", Dock = DockStyle.Fill };
            this.splitContainer4.Panel1.Controls.AddRange(new Control[] { this.label7, this.textBox7 });
            this.splitContainer4.Panel2.Controls.AddRange(new Control[] { this.label8, this.textBox8 });
            this.tabPage4.Controls.Add(this.splitContainer4);
            this.label9 = new Label { Name = "label9", Text = "label9", Location = new Point(6, 8), AutoSize = true };
            this.textBox9 = new TextBox { Name = "textBox9", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 0 };
            this.label10 = new Label { Name = "label10", Text = "label10", Location = new Point(6, 8), AutoSize = true };
            this.textBox10 = new TextBox { Name = "textBox10", Location = new Point(6, 26), Size = new Size(240, 20), TabIndex = 1 };
            this.splitContainer5 = new SplitContainer { Name = "splitContainer5", Dock = DockStyle.Fill };
            this.splitContainer5.Panel1.Controls.AddRange(new Control[] { this.label9, this.textBox9 });
            this.splitContainer5.Panel2.Controls.AddRange(new Control[] { this.label10, this.textBox10 });
            this.tabPage5.Controls.Add(this.splitContainer5);
            this.checkBox1 = new CheckBox { Name = "checkBox1", Text = "checkBox1", Location = new Point(8, 8), AutoSize = true };
            this.tabPage6.Controls.AddRange(new Control[] { this.checkBox1 });
            this.checkBox2 = new CheckBox { Name = "checkBox2", Text = "checkBox2", Location = new Point(8, 8), AutoSize = true };
            this.dataGridView1 = new DataGridView { Name = "dataGridView1", Location = new Point(8, 32), Size = new Size(520, 300), TabIndex = 1 };
            this.tabPage7.Controls.AddRange(new Control[] { this.checkBox2, this.dataGridView1 });
            this.label12 = new Label { Name = "label12", Text = "label12", Location = new Point(8, 11), AutoSize = true };
            this.comboBox1 = new ComboBox { Name = "comboBox1", Location = new Point(120, 8), Size = new Size(160, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 0 };
            this.label13 = new Label { Name = "label13", Text = "label13", Location = new Point(8, 39), AutoSize = true };
            this.comboBox2 = new ComboBox { Name = "comboBox2", Location = new Point(120, 36), Size = new Size(160, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 1 };
            this.label14 = new Label { Name = "label14", Text = "label14", Location = new Point(8, 67), AutoSize = true };
            this.comboBox3 = new ComboBox { Name = "comboBox3", Location = new Point(120, 64), Size = new Size(160, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 2 };
            this.label15 = new Label { Name = "label15", Text = "label15", Location = new Point(8, 95), AutoSize = true };
            this.comboBox4 = new ComboBox { Name = "comboBox4", Location = new Point(120, 92), Size = new Size(160, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 3 };
            this.label16 = new Label { Name = "label16", Text = "label16", Location = new Point(8, 123), AutoSize = true };
            this.comboBox5 = new ComboBox { Name = "comboBox5", Location = new Point(120, 120), Size = new Size(160, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 4 };
            this.label11 = new Label { Name = "label11", Text = "label11", Location = new Point(300, 11), AutoSize = true };
            this.textBox11 = new TextBox { Name = "textBox11", Location = new Point(300, 28), Size = new Size(140, 20), TabIndex = 5 };
            this.button3 = new Button { Name = "button3", Text = "button3", Location = new Point(446, 26), Size = new Size(80, 24), TabIndex = 6 };
            this.groupBox1 = new GroupBox { Name = "groupBox1", Text = "groupBox1", Location = new Point(8, 150), Size = new Size(520, 110), TabIndex = 7 };
            this.label17 = new Label { Name = "label17", Text = "label17", Location = new Point(8, 18), AutoSize = true };
            this.textBox12 = new TextBox { Name = "textBox12", Location = new Point(8, 34), Size = new Size(150, 20), TabIndex = 0 };
            this.label18 = new Label { Name = "label18", Text = "label18", Location = new Point(178, 18), AutoSize = true };
            this.textBox13 = new TextBox { Name = "textBox13", Location = new Point(178, 34), Size = new Size(150, 20), TabIndex = 1 };
            this.label19 = new Label { Name = "label19", Text = "label19", Location = new Point(348, 18), AutoSize = true };
            this.textBox14 = new TextBox { Name = "textBox14", Location = new Point(348, 34), Size = new Size(150, 20), TabIndex = 2 };
            this.label20 = new Label { Name = "label20", Text = "label20", Location = new Point(8, 62), AutoSize = true };
            this.textBox15 = new TextBox { Name = "textBox15", Location = new Point(8, 78), Size = new Size(150, 20), TabIndex = 3 };
            this.label21 = new Label { Name = "label21", Text = "label21", Location = new Point(178, 62), AutoSize = true };
            this.textBox16 = new TextBox { Name = "textBox16", Location = new Point(178, 78), Size = new Size(150, 20), TabIndex = 4 };
            this.label22 = new Label { Name = "label22", Text = "label22", Location = new Point(348, 62), AutoSize = true };
            this.textBox17 = new TextBox { Name = "textBox17", Location = new Point(348, 78), Size = new Size(150, 20), TabIndex = 5 };
            this.groupBox1.Controls.AddRange(new Control[] { this.label17, this.textBox12, this.label18, this.textBox13, this.label19, this.textBox14, this.label20, this.textBox15, this.label21, this.textBox16, this.label22, this.textBox17 });
            this.tabPage8.Controls.AddRange(new Control[] { this.label12, this.comboBox1, this.label13, this.comboBox2, this.label14, this.comboBox3, this.label15, this.comboBox4, this.label16, this.comboBox5, this.label11, this.textBox11, this.button3, this.groupBox1 });
            this.textBox18 = new TextBox { Name = "textBox18", Location = new Point(8, 8), Size = new Size(240, 20), TabIndex = 0 };
            this.checkBox3 = new CheckBox { Name = "checkBox3", Text = "checkBox3", Location = new Point(8, 36), AutoSize = true };
            this.checkBox4 = new CheckBox { Name = "checkBox4", Text = "checkBox4", Location = new Point(8, 60), AutoSize = true };
            this.label23 = new Label { Name = "label23", Text = "label23", Location = new Point(8, 90), AutoSize = true };
            this.textBox19 = new TextBox { Name = "textBox19", Location = new Point(120, 87), Size = new Size(240, 20), TabIndex = 3 };
            this.label24 = new Label { Name = "label24", Text = "label24", Location = new Point(8, 118), AutoSize = true };
            this.tabPage9.Controls.AddRange(new Control[] { this.textBox18, this.checkBox3, this.checkBox4, this.label23, this.textBox19, this.label24 });
            this.label25 = new Label { Name = "label25", Text = "label25", Location = new Point(8, 8), AutoSize = true };
            this.button4 = new Button { Name = "button4", Text = "button4", Location = new Point(8, 30), Size = new Size(80, 24), TabIndex = 0 };
            this.label26 = new Label { Name = "label26", Text = "label26", Location = new Point(8, 66), AutoSize = true };
            this.textBox20 = new TextBox { Name = "textBox20", Location = new Point(8, 84), Size = new Size(300, 20), TabIndex = 1 };
            this.button5 = new Button { Name = "button5", Text = "button5", Location = new Point(316, 82), Size = new Size(80, 24), TabIndex = 2 };
            this.button6 = new Button { Name = "button6", Text = "button6", Location = new Point(402, 82), Size = new Size(80, 24), TabIndex = 3 };
            this.tabPage10.Controls.AddRange(new Control[] { this.label25, this.button4, this.label26, this.textBox20, this.button5, this.button6 });
            this.textBox21 = new TextBox { Name = "textBox21", Location = new Point(8, 8), Size = new Size(520, 120), Multiline = true, TabIndex = 0 };
            this.label27 = new Label { Name = "label27", Text = "label27", Location = new Point(4, 8), AutoSize = true };
            this.textBox22 = new TextBox { Name = "textBox22", Location = new Point(4, 26), Size = new Size(300, 20), TabIndex = 0 };
            this.label28 = new Label { Name = "label28", Text = "label28", Location = new Point(4, 54), AutoSize = true };
            this.panel1 = new Panel { Name = "panel1", Location = new Point(8, 136), Size = new Size(520, 80), TabIndex = 1 };
            this.panel1.Controls.AddRange(new Control[] { this.label27, this.textBox22, this.label28 });
            this.tabPage11.Controls.AddRange(new Control[] { this.textBox21, this.panel1 });
            this.tabControl1 = new TabControl { Name = "tabControl1", Location = new Point(12, 12), Size = new Size(560, 380), TabIndex = 0 };
            this.tabControl1.Controls.AddRange(new Control[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4, this.tabPage5, this.tabPage6, this.tabPage7, this.tabPage8, this.tabPage9, this.tabPage10, this.tabPage11 });
            this.button1 = new Button { Name = "button1", Text = "OK", Location = new Point(386, 400), Size = new Size(90, 24), TabIndex = 1, DialogResult = DialogResult.OK };
            this.button2 = new Button { Name = "button2", Text = "Cancel", Location = new Point(482, 400), Size = new Size(90, 24), TabIndex = 2, DialogResult = DialogResult.Cancel };
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new Size(584, 436);
            this.Controls.AddRange(new Control[] { this.tabControl1, this.button1, this.button2 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertiesForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Properties";
            }
    }
}
