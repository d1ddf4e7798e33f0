namespace Authentication
{
    public sealed partial class Bim360TreeForm
    {
        private void InitializeComponent()
        {
            this.accountTree = new System.Windows.Forms.TreeView();
            this.viewContentsBtn = new System.Windows.Forms.Button();
            this.showInfoBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.accountTree.Location = new System.Drawing.Point(12, 12);
            this.accountTree.Name = "accountTree";
            this.accountTree.Size = new System.Drawing.Size(360, 300);
            this.accountTree.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.viewContentsBtn.Location = new System.Drawing.Point(216, 322);
            this.viewContentsBtn.Name = "viewContentsBtn";
            this.viewContentsBtn.Size = new System.Drawing.Size(75, 23);
            this.viewContentsBtn.Text = "Open";
            this.viewContentsBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.viewContentsBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.showInfoBtn.Location = new System.Drawing.Point(297, 322);
            this.showInfoBtn.Name = "showInfoBtn";
            this.showInfoBtn.Size = new System.Drawing.Size(75, 23);
            this.showInfoBtn.Text = "Info";
            this.showInfoBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.AcceptButton = this.viewContentsBtn;
            this.ClientSize = new System.Drawing.Size(384, 357);
            this.Controls.Add(this.accountTree);
            this.Controls.Add(this.viewContentsBtn);
            this.Controls.Add(this.showInfoBtn);
            this.Name = "Bim360TreeForm";
            this.Text = "Cloud projects";
            this.ResumeLayout(false);
        }
    }
}
