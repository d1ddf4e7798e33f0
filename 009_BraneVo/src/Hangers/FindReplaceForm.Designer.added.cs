using System;
using System.Data;
using System.Windows.Forms;

namespace Hangers
{
    public sealed partial class FindReplaceForm
    {
        private BlockDataReader data;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.findTextBox = new TextBox();
            this.replaceTextBox = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.checkBox1 = new CheckBox();
            this.replacementGrid = new DataGridView();
            this.button1 = new Button();
            this.button2 = new Button();
            this.label1.Text = "Find:";
            this.label1.SetBounds(12, 15, 60, 20);
            this.findTextBox.Name = "findTextBox";
            this.findTextBox.SetBounds(80, 12, 290, 20);
            this.label2.Text = "Replace:";
            this.label2.SetBounds(12, 41, 60, 20);
            this.replaceTextBox.Name = "replaceTextBox";
            this.replaceTextBox.SetBounds(80, 38, 290, 20);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Text = "Use the table";
            this.checkBox1.SetBounds(12, 64, 200, 24);
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            this.replacementGrid.Name = "replacementGrid";
            this.replacementGrid.SetBounds(12, 92, 358, 160);
            this.button1.Name = "button1";
            this.button1.Text = "OK";
            this.button1.DialogResult = DialogResult.OK;
            this.button1.SetBounds(214, 262, 75, 23);
            this.button2.Name = "button2";
            this.button2.Text = "Cancel";
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.SetBounds(295, 262, 75, 23);
            this.ClientSize = new System.Drawing.Size(382, 297);
            this.Controls.AddRange(new Control[] { this.label1, this.findTextBox, this.label2, this.replaceTextBox, this.checkBox1, this.replacementGrid, this.button1, this.button2 });
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.Name = "FindReplaceForm";
            this.Text = "Find and Replace";
        }

        /// <summary>The replacement table: a tick column, then Find and Replace, bound to the grid.</summary>
        private void InitializeForm()
        {
            this.replacementTable = new DataTable("Replacements");
            this.replacementTable.Columns.Add("Use", typeof(bool));
            this.replacementTable.Columns.Add("Find", typeof(string));
            this.replacementTable.Columns.Add("Replace", typeof(string));
            this.replacementGrid.DataSource = this.replacementTable;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            this.isFiltered = this.checkBox1.Checked;
        }
    }
}
