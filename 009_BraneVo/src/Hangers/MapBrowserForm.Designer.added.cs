using System.Windows.Forms;

namespace Hangers;

public sealed partial class MapBrowserForm
{
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.NodeTree = new TreeView();
		this.button1 = new Button();
		this.button2 = new Button();
		this.NodeTree.Name = "NodeTree";
		this.NodeTree.SetBounds(12, 12, 360, 260);
		this.button1.Name = "button1";
		this.button1.Text = "OK";
		this.button1.DialogResult = DialogResult.OK;
		this.button1.SetBounds(216, 282, 75, 23);
		this.button2.Name = "button2";
		this.button2.Text = "Cancel";
		this.button2.DialogResult = DialogResult.Cancel;
		this.button2.SetBounds(297, 282, 75, 23);
		this.ClientSize = new System.Drawing.Size(384, 317);
		this.Controls.AddRange(new Control[] { this.NodeTree, this.button1, this.button2 });
		this.AcceptButton = this.button1;
		this.CancelButton = this.button2;
		this.Name = "MapBrowserForm";
		this.Text = "Map Browser";
	}
}
