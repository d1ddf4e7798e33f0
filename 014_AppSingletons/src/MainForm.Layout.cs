using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    sealed partial class MainForm
    {
        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new ToolTip(this.components);
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new PrintDialog { Document = this.printDocument1, UseEXDialog = true };
            this.lblFileName = new Label { Name = "lblFileName", Text = "Points file", Location = new Point(12, 15), AutoSize = true };
            this.txtPointsPath = new TextBox { Name = "txtPointsPath", Location = new Point(90, 12), Size = new Size(540, 20), ReadOnly = true, TabIndex = 0 };
            this.btnFileSearch = new Button { Name = "btnFileSearch", Text = "Properties...", Location = new Point(640, 10), Size = new Size(100, 24), TabIndex = 1 };
            this.groupBox5 = new GroupBox { Name = "groupBox5", Text = "Points from", Location = new Point(12, 40), Size = new Size(360, 70), TabIndex = 2 };
            this.rbtnASPprj = new RadioButton { Name = "rbtnASPprj", Text = "ASP project", Location = new Point(10, 20), AutoSize = true, Checked = true };
            this.rbtnASPfile = new RadioButton { Name = "rbtnASPfile", Text = "ASP file", Location = new Point(120, 20), AutoSize = true };
            this.rbtnAsPlanned = new RadioButton { Name = "rbtnAsPlanned", Text = "As planned", Location = new Point(230, 20), AutoSize = true };
            this.rbtnClashPts = new RadioButton { Name = "rbtnClashPts", Text = "Clash points", Location = new Point(10, 44), AutoSize = true };
            this.groupBox5.Controls.AddRange(new Control[] { this.rbtnASPprj, this.rbtnASPfile, this.rbtnAsPlanned, this.rbtnClashPts });
            this.groupBox1 = new GroupBox { Name = "groupBox1", Text = "Coordinates", Location = new Point(380, 40), Size = new Size(360, 70), TabIndex = 3 };
            this.rbtnUCS = new RadioButton { Name = "rbtnUCS", Text = "UCS", Location = new Point(10, 20), AutoSize = true, Checked = true };
            this.PathBox = new TextBox { Name = "PathBox", Location = new Point(10, 42), Size = new Size(340, 20) };
            this.groupBox1.Controls.AddRange(new Control[] { this.rbtnUCS, this.PathBox });
            this.pointFilter = new TextBox { Name = "pointFilter", Location = new Point(12, 118), Size = new Size(240, 20), TabIndex = 4 };
            this.lbPoints = new ListBox { Name = "lbPoints", Location = new Point(12, 144), Size = new Size(240, 290), SelectionMode = SelectionMode.MultiExtended, TabIndex = 5 };
            this.FilterBox = new TextBox { Name = "FilterBox", Location = new Point(260, 118), Size = new Size(240, 20), TabIndex = 6 };
            this.treeView3 = new TreeView { Name = "treeView3", Location = new Point(260, 144), Size = new Size(240, 290), TabIndex = 7 };
            this.treeView2 = new TreeView { Name = "treeView2", Location = new Point(508, 144), Size = new Size(232, 290), TabIndex = 8 };
            this.groupBox3 = new GroupBox { Name = "groupBox3", Text = "Show", Location = new Point(12, 440), Size = new Size(360, 70), TabIndex = 9 };
            this.ShowPoints = new CheckBox { Name = "ShowPoints", Text = "Points", Location = new Point(10, 20), AutoSize = true, Checked = true };
            this.ShowLabels = new CheckBox { Name = "ShowLabels", Text = "Labels", Location = new Point(120, 20), AutoSize = true };
            this.ShowDistances = new CheckBox { Name = "ShowDistances", Text = "Distances", Location = new Point(230, 20), AutoSize = true };
            this.ShowNotes = new CheckBox { Name = "ShowNotes", Text = "Notes", Location = new Point(10, 44), AutoSize = true };
            this.ShowSelected = new CheckBox { Name = "ShowSelected", Text = "Selected only", Location = new Point(120, 44), AutoSize = true };
            this.groupBox3.Controls.AddRange(new Control[] { this.ShowPoints, this.ShowLabels, this.ShowDistances, this.ShowNotes, this.ShowSelected });
            this.groupBox6 = new GroupBox { Name = "groupBox6", Text = "Mark", Location = new Point(380, 440), Size = new Size(360, 70), TabIndex = 10 };
            this.ShowNative = new CheckBox { Name = "ShowNative", Text = "Native", Location = new Point(10, 20), AutoSize = true };
            this.ShowModified = new CheckBox { Name = "ShowModified", Text = "Modified", Location = new Point(120, 20), AutoSize = true };
            this.chNames = new CheckBox { Name = "chNames", Text = "Names", Location = new Point(230, 20), AutoSize = true };
            this.checkBox1 = new CheckBox { Name = "checkBox1", Text = "checkBox1", Location = new Point(10, 44), AutoSize = true };
            this.groupBox6.Controls.AddRange(new Control[] { this.ShowNative, this.ShowModified, this.chNames, this.checkBox1 });
            this.lblSelecionados = new Label { Name = "lblSelecionados", Text = "Selected", Location = new Point(12, 520), AutoSize = true };
            this.txtSelectedPoints = new TextBox { Name = "txtSelectedPoints", Location = new Point(90, 517), Size = new Size(60, 20), ReadOnly = true, TabIndex = 11 };
            this.OutputBox = new TextBox { Name = "OutputBox", Location = new Point(160, 517), Size = new Size(580, 20), ReadOnly = true, TabIndex = 12 };
            this.btnShowPoints = new Button { Name = "btnShowPoints", Text = "Show", Location = new Point(750, 40), Size = new Size(100, 24), TabIndex = 13 };
            this.btnHidePoints = new Button { Name = "btnHidePoints", Text = "Hide", Location = new Point(750, 70), Size = new Size(100, 24), TabIndex = 14 };
            this.btnSetColor = new Button { Name = "btnSetColor", Text = "Colour...", Location = new Point(750, 100), Size = new Size(100, 24), TabIndex = 15 };
            this.btnDelete = new Button { Name = "btnDelete", Text = "Delete", Location = new Point(750, 130), Size = new Size(100, 24), TabIndex = 16 };
            this.button1 = new Button { Name = "button1", Text = "Point lists...", Location = new Point(750, 180), Size = new Size(100, 24), TabIndex = 17 };
            this.button2 = new Button { Name = "button2", Text = "Edit points...", Location = new Point(750, 210), Size = new Size(100, 24), TabIndex = 18 };
            this.button3 = new Button { Name = "button3", Text = "Filter...", Location = new Point(750, 240), Size = new Size(100, 24), TabIndex = 19 };
            this.btnTreeSearch = new Button { Name = "btnTreeSearch", Text = "Tree...", Location = new Point(750, 270), Size = new Size(100, 24), TabIndex = 20 };
            this.btnCMIsearch = new Button { Name = "btnCMIsearch", Text = "Data...", Location = new Point(750, 300), Size = new Size(100, 24), TabIndex = 21 };
            this.btnClose = new Button { Name = "btnClose", Text = "Close", Location = new Point(750, 514), Size = new Size(100, 24), TabIndex = 22, DialogResult = DialogResult.Cancel };
            this.toolTip1.SetToolTip(this.pointFilter, "Point filter");
            this.toolTip1.SetToolTip(this.FilterBox, "Model filter");
            this.btnShowPoints.Click += new System.EventHandler(this.btnShowPoints_Click);
            this.btnHidePoints.Click += new System.EventHandler(this.btnHidePoints_Click);
            this.btnSetColor.Click += new System.EventHandler(this.btnSetColor_Click);
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.btnFileSearch.Click += new System.EventHandler(this.btnFileSearch_Click);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            this.btnTreeSearch.Click += new System.EventHandler(this.btnTreeSearch_Click);
            this.btnCMIsearch.Click += new System.EventHandler(this.btnCMIsearch_Click);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(862, 550);
            this.Controls.AddRange(new Control[] { this.lblFileName, this.txtPointsPath, this.btnFileSearch, this.groupBox5, this.groupBox1, this.pointFilter, this.lbPoints, this.FilterBox, this.treeView3, this.treeView2, this.groupBox3, this.groupBox6, this.lblSelecionados, this.txtSelectedPoints, this.OutputBox, this.btnShowPoints, this.btnHidePoints, this.btnSetColor, this.btnDelete, this.button1, this.button2, this.button3, this.btnTreeSearch, this.btnCMIsearch, this.btnClose });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Point manager";
            }
    }
}
