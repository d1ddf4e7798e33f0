using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
  public sealed partial class TreeEditorForm
  {
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.fieldsGroupBox = new GroupBox { Name = "fieldsGroupBox", Location = new Point(12, 8), Size = new Size(460, 130), TabIndex = 0 };
      this.firstRowLabel = new Label { Name = "firstRowLabel", Text = "First", Location = new Point(8, 22), AutoSize = true };
      this.firstRowTextBox1 = new TextBox { Name = "firstRowTextBox1", Location = new Point(80, 19), Size = new Size(86, 20), TabIndex = 0 };
      this.firstRowTextBox2 = new TextBox { Name = "firstRowTextBox2", Location = new Point(172, 19), Size = new Size(86, 20), TabIndex = 1 };
      this.firstRowTextBox3 = new TextBox { Name = "firstRowTextBox3", Location = new Point(264, 19), Size = new Size(86, 20), TabIndex = 2 };
      this.firstRowTextBox4 = new TextBox { Name = "firstRowTextBox4", Location = new Point(356, 19), Size = new Size(86, 20), TabIndex = 3 };
      this.secondRowLabel = new Label { Name = "secondRowLabel", Text = "Second", Location = new Point(8, 48), AutoSize = true };
      this.secondRowTextBox1 = new TextBox { Name = "secondRowTextBox1", Location = new Point(80, 45), Size = new Size(86, 20), TabIndex = 4 };
      this.secondRowTextBox2 = new TextBox { Name = "secondRowTextBox2", Location = new Point(172, 45), Size = new Size(86, 20), TabIndex = 5 };
      this.secondRowTextBox3 = new TextBox { Name = "secondRowTextBox3", Location = new Point(264, 45), Size = new Size(86, 20), TabIndex = 6 };
      this.thirdRowLabel = new Label { Name = "thirdRowLabel", Text = "Third", Location = new Point(8, 74), AutoSize = true };
      this.thirdRowTextBox1 = new TextBox { Name = "thirdRowTextBox1", Location = new Point(80, 71), Size = new Size(86, 20), TabIndex = 7 };
      this.thirdRowTextBox2 = new TextBox { Name = "thirdRowTextBox2", Location = new Point(172, 71), Size = new Size(86, 20), TabIndex = 8 };
      this.thirdRowTextBox3 = new TextBox { Name = "thirdRowTextBox3", Location = new Point(264, 71), Size = new Size(86, 20), TabIndex = 9 };
      this.fourthRowLabel = new Label { Name = "fourthRowLabel", Text = "Fourth", Location = new Point(8, 100), AutoSize = true };
      this.fieldsGroupBox.Controls.AddRange(new Control[] { this.firstRowLabel, this.firstRowTextBox1, this.firstRowTextBox2, this.firstRowTextBox3, this.firstRowTextBox4, this.secondRowLabel, this.secondRowTextBox1, this.secondRowTextBox2, this.secondRowTextBox3, this.thirdRowLabel, this.thirdRowTextBox1, this.thirdRowTextBox2, this.thirdRowTextBox3, this.fourthRowLabel });
      this.entryTree = new TreeView { Name = "entryTree", Location = new Point(12, 146), Size = new Size(460, 200), TabIndex = 1 };
      this.firstButton = new Button { Name = "firstButton", Text = "OK", Location = new Point(286, 354), Size = new Size(90, 24), TabIndex = 2, DialogResult = DialogResult.OK };
      this.secondButton = new Button { Name = "secondButton", Text = "Cancel", Location = new Point(382, 354), Size = new Size(90, 24), TabIndex = 3, DialogResult = DialogResult.Cancel };
      this.AcceptButton = this.firstButton;
      this.CancelButton = this.secondButton;
      this.ClientSize = new Size(484, 390);
      this.Controls.AddRange(new Control[] { this.fieldsGroupBox, this.entryTree, this.firstButton, this.secondButton });
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TreeEditorForm";
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Tree editor";
    }
  }
}
