namespace Support
{
    partial class ConduitPointOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.lstStyle = new System.Windows.Forms.ListBox();
            this.lblHow = new System.Windows.Forms.Label();
            this.cbHow = new System.Windows.Forms.ComboBox();
            this.lblLabelMode = new System.Windows.Forms.Label();
            this.cbLabelMode = new System.Windows.Forms.ComboBox();
            this.txtLabel = new System.Windows.Forms.TextBox();
            this.lblFamily = new System.Windows.Forms.Label();
            this.cbFamily = new System.Windows.Forms.ComboBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.lblStartNumber = new System.Windows.Forms.Label();
            this.txtStartNumber = new System.Windows.Forms.TextBox();
            this.lblChoice = new System.Windows.Forms.Label();
            this.cbChoice = new System.Windows.Forms.ComboBox();
            this.lblFootage = new System.Windows.Forms.Label();
            this.txtFootage = new System.Windows.Forms.TextBox();
            this.lblOffsetTop = new System.Windows.Forms.Label();
            this.txtOffsetTop = new System.Windows.Forms.TextBox();
            this.lblOffsetBottom = new System.Windows.Forms.Label();
            this.txtOffsetBottom = new System.Windows.Forms.TextBox();
            this.chkOption = new System.Windows.Forms.CheckBox();
            this.chkTop = new System.Windows.Forms.CheckBox();
            this.chkBottom = new System.Windows.Forms.CheckBox();
            this.lblLevel = new System.Windows.Forms.Label();
            this.cbLevel = new System.Windows.Forms.ComboBox();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // lblPrompt
            this.lblPrompt.Location = new System.Drawing.Point(12, 9);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(300, 16);
            // lstStyle
            this.lstStyle.Location = new System.Drawing.Point(12, 28);
            this.lstStyle.Name = "lstStyle";
            this.lstStyle.Size = new System.Drawing.Size(300, 82);
            // lblHow
            this.lblHow.Location = new System.Drawing.Point(12, 118);
            this.lblHow.Name = "lblHow";
            this.lblHow.Size = new System.Drawing.Size(300, 16);
            this.lblHow.Text = "Instances:";
            // cbHow
            this.cbHow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHow.Items.AddRange(new object[] { "All of chosen types", "Pick", "Pick of chosen types", "All of the family", "Selected" });
            this.cbHow.Location = new System.Drawing.Point(12, 136);
            this.cbHow.Name = "cbHow";
            this.cbHow.Size = new System.Drawing.Size(300, 21);
            this.cbHow.SelectedIndex = 4;
            // lblLabelMode
            this.lblLabelMode.Location = new System.Drawing.Point(12, 164);
            this.lblLabelMode.Name = "lblLabelMode";
            this.lblLabelMode.Size = new System.Drawing.Size(300, 16);
            this.lblLabelMode.Text = "Point description:";
            // cbLabelMode
            this.cbLabelMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLabelMode.Items.AddRange(new object[] { "Family and type", "Text (@Parameter)", "Fixed" });
            this.cbLabelMode.Location = new System.Drawing.Point(12, 182);
            this.cbLabelMode.Name = "cbLabelMode";
            this.cbLabelMode.Size = new System.Drawing.Size(145, 21);
            this.cbLabelMode.SelectedIndex = 0;
            // txtLabel
            this.txtLabel.Location = new System.Drawing.Point(167, 182);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new System.Drawing.Size(145, 20);
            // lblFamily
            this.lblFamily.Location = new System.Drawing.Point(12, 210);
            this.lblFamily.Name = "lblFamily";
            this.lblFamily.Size = new System.Drawing.Size(300, 16);
            this.lblFamily.Text = "Point type:";
            // cbFamily
            this.cbFamily.Location = new System.Drawing.Point(12, 228);
            this.cbFamily.Name = "cbFamily";
            this.cbFamily.Size = new System.Drawing.Size(300, 21);
            // lblPrefix
            this.lblPrefix.Location = new System.Drawing.Point(12, 256);
            this.lblPrefix.Name = "lblPrefix";
            this.lblPrefix.Size = new System.Drawing.Size(145, 16);
            this.lblPrefix.Text = "Prefix:";
            // txtPrefix
            this.txtPrefix.Location = new System.Drawing.Point(12, 274);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new System.Drawing.Size(145, 20);
            // lblStartNumber
            this.lblStartNumber.Location = new System.Drawing.Point(167, 256);
            this.lblStartNumber.Name = "lblStartNumber";
            this.lblStartNumber.Size = new System.Drawing.Size(145, 16);
            this.lblStartNumber.Text = "Start number:";
            // txtStartNumber
            this.txtStartNumber.Location = new System.Drawing.Point(167, 274);
            this.txtStartNumber.Name = "txtStartNumber";
            this.txtStartNumber.Size = new System.Drawing.Size(145, 20);
            this.txtStartNumber.Text = "1";
            // lblChoice
            this.lblChoice.Location = new System.Drawing.Point(330, 9);
            this.lblChoice.Name = "lblChoice";
            this.lblChoice.Size = new System.Drawing.Size(200, 16);
            // cbChoice
            this.cbChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChoice.Location = new System.Drawing.Point(330, 28);
            this.cbChoice.Name = "cbChoice";
            this.cbChoice.Size = new System.Drawing.Size(200, 21);
            // lblFootage
            this.lblFootage.Location = new System.Drawing.Point(330, 56);
            this.lblFootage.Name = "lblFootage";
            this.lblFootage.Size = new System.Drawing.Size(200, 16);
            this.lblFootage.Text = "Spacing (ft):";
            // txtFootage
            this.txtFootage.Location = new System.Drawing.Point(330, 74);
            this.txtFootage.Name = "txtFootage";
            this.txtFootage.Size = new System.Drawing.Size(200, 20);
            this.txtFootage.Text = "10";
            // lblOffsetTop
            this.lblOffsetTop.Location = new System.Drawing.Point(330, 102);
            this.lblOffsetTop.Name = "lblOffsetTop";
            this.lblOffsetTop.Size = new System.Drawing.Size(95, 16);
            // txtOffsetTop
            this.txtOffsetTop.Location = new System.Drawing.Point(330, 120);
            this.txtOffsetTop.Name = "txtOffsetTop";
            this.txtOffsetTop.Size = new System.Drawing.Size(95, 20);
            this.txtOffsetTop.Text = "0";
            // lblOffsetBottom
            this.lblOffsetBottom.Location = new System.Drawing.Point(435, 102);
            this.lblOffsetBottom.Name = "lblOffsetBottom";
            this.lblOffsetBottom.Size = new System.Drawing.Size(95, 16);
            // txtOffsetBottom
            this.txtOffsetBottom.Location = new System.Drawing.Point(435, 120);
            this.txtOffsetBottom.Name = "txtOffsetBottom";
            this.txtOffsetBottom.Size = new System.Drawing.Size(95, 20);
            this.txtOffsetBottom.Text = "0";
            // chkOption
            this.chkOption.Location = new System.Drawing.Point(330, 148);
            this.chkOption.Name = "chkOption";
            this.chkOption.Size = new System.Drawing.Size(200, 20);
            // chkTop
            this.chkTop.Location = new System.Drawing.Point(330, 172);
            this.chkTop.Name = "chkTop";
            this.chkTop.Size = new System.Drawing.Size(200, 20);
            this.chkTop.Text = "Top: half the diameter up";
            // chkBottom
            this.chkBottom.Location = new System.Drawing.Point(330, 196);
            this.chkBottom.Name = "chkBottom";
            this.chkBottom.Size = new System.Drawing.Size(200, 20);
            this.chkBottom.Text = "Bottom: half the diameter down";
            // lblLevel
            this.lblLevel.Location = new System.Drawing.Point(330, 222);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new System.Drawing.Size(200, 16);
            this.lblLevel.Text = "Point level:";
            // cbLevel
            this.cbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLevel.Location = new System.Drawing.Point(330, 240);
            this.cbLevel.Name = "cbLevel";
            this.cbLevel.Size = new System.Drawing.Size(200, 21);
            // OK
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(374, 306);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.Text = "OK";
            // Cancel
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(455, 306);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.Text = "Cancel";
            // ConduitPointOptions
            this.AcceptButton = this.OK;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(542, 341);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblPrompt, this.lstStyle, this.lblHow, this.cbHow, this.lblLabelMode,
                this.cbLabelMode, this.txtLabel, this.lblFamily, this.cbFamily, this.lblPrefix, this.txtPrefix, this.lblStartNumber, this.txtStartNumber,
                this.lblChoice, this.cbChoice, this.lblFootage, this.txtFootage, this.lblOffsetTop, this.txtOffsetTop, this.lblOffsetBottom, this.txtOffsetBottom,
                this.chkOption, this.chkTop, this.chkBottom, this.lblLevel, this.cbLevel, this.OK, this.Cancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConduitPointOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.ListBox lstStyle;
        private System.Windows.Forms.Label lblHow;
        private System.Windows.Forms.ComboBox cbHow;
        private System.Windows.Forms.Label lblLabelMode;
        private System.Windows.Forms.ComboBox cbLabelMode;
        private System.Windows.Forms.TextBox txtLabel;
        private System.Windows.Forms.Label lblFamily;
        private System.Windows.Forms.ComboBox cbFamily;
        private System.Windows.Forms.Label lblPrefix;
        private System.Windows.Forms.TextBox txtPrefix;
        private System.Windows.Forms.Label lblStartNumber;
        private System.Windows.Forms.TextBox txtStartNumber;
        private System.Windows.Forms.Label lblChoice;
        private System.Windows.Forms.ComboBox cbChoice;
        private System.Windows.Forms.Label lblFootage;
        private System.Windows.Forms.TextBox txtFootage;
        private System.Windows.Forms.Label lblOffsetTop;
        private System.Windows.Forms.TextBox txtOffsetTop;
        private System.Windows.Forms.Label lblOffsetBottom;
        private System.Windows.Forms.TextBox txtOffsetBottom;
        private System.Windows.Forms.CheckBox chkOption;
        private System.Windows.Forms.CheckBox chkTop;
        private System.Windows.Forms.CheckBox chkBottom;
        private System.Windows.Forms.Label lblLevel;
        private System.Windows.Forms.ComboBox cbLevel;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Cancel;
    }
}
