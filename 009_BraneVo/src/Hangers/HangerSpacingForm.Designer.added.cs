using System.Windows.Forms;

namespace Hangers
{
	public sealed partial class HangerSpacingForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.button1 = new Button();
			this.button2 = new Button();
			this.ShowHangers = new CheckBox();
			this.ShowOffset = new CheckBox();
			this.ShowHangers.Name = "ShowHangers";
			this.ShowHangers.Text = "Show hangers";
			this.ShowHangers.SetBounds(12, 12, 200, 24);
			this.ShowOffset.Name = "ShowOffset";
			this.ShowOffset.Text = "Show offset";
			this.ShowOffset.SetBounds(12, 40, 200, 24);
			this.button1.Name = "button1";
			this.button1.Text = "OK";
			this.button1.DialogResult = DialogResult.OK;
			this.button1.SetBounds(116, 80, 75, 23);
			this.button2.Name = "button2";
			this.button2.Text = "Cancel";
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.SetBounds(197, 80, 75, 23);
			this.ClientSize = new System.Drawing.Size(284, 115);
			this.Controls.AddRange(new Control[] { this.ShowHangers, this.ShowOffset, this.button1, this.button2 });
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.Name = "HangerSpacingForm";
			this.Text = "Hanger Spacing";
		}
	}
}
