using System;
using System.Windows.Forms;
using DRADATOR;

namespace Hangers
{
    public sealed partial class MepSystemForm
    {
        private BlockDataReader projectData;

        /// <summary>comboBox1 system; radioButton1-3 the mode; ShowTags; button1 OK, button2 Cancel.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboBox1 = new ComboBox();
            this.radioButton1 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.radioButton3 = new RadioButton();
            this.ShowTags = new CheckBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] { MEPsystem.DUCT, MEPsystem.PIPE, MEPsystem.SLEEVE, MEPsystem.WALL, MEPsystem.ELEC, MEPsystem.HANGER });
            this.comboBox1.SetBounds(12, 12, 200, 21);
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Text = "Insert";
            this.radioButton1.SetBounds(12, 40, 200, 24);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Text = "Top Points";
            this.radioButton2.SetBounds(12, 64, 200, 24);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Text = "Bottom Center";
            this.radioButton3.SetBounds(12, 88, 200, 24);
            this.ShowTags.Name = "ShowTags";
            this.ShowTags.Text = "Show tags";
            this.ShowTags.SetBounds(12, 116, 200, 24);
            this.button1.Name = "button1";
            this.button1.Text = "OK";
            this.button1.SetBounds(56, 150, 75, 23);
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Name = "button2";
            this.button2.Text = "Cancel";
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.SetBounds(137, 150, 75, 23);
            this.ClientSize = new System.Drawing.Size(224, 185);
            this.Controls.AddRange(new Control[] { this.comboBox1, this.radioButton1, this.radioButton2, this.radioButton3, this.ShowTags, this.button1, this.button2 });
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.Name = "MepSystemForm";
            this.Text = "Find Blocks";
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.mepSystem = (MEPsystem)this.comboBox1.SelectedItem;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.selectedMode = this.radioButton3.Checked ? Mode3 : this.radioButton2.Checked ? Mode2 : Mode1;
            this.IsCancelled = false;
            this.DialogResult = DialogResult.OK;
        }
    }
}
