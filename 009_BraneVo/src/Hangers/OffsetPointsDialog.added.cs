using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>The chosen layers of the layer popup.</summary>
	public sealed class UcPopupLayer : UserControl
	{
		public string[] selectedLayers = new string[0];
	}

	/// <summary>
	/// Multi-select list dialog: Mode 2 lists the Items the caller gives (offset names); any other
	/// mode lists the drawing's layers. The selected entries become SelectedItems on OK (and the
	/// layer popup's selectedLayers).
	/// </summary>
	public sealed partial class OffsetPointsDialog : Form
	{
		private readonly Document document;
		public int Mode = 1;
		public List<string> Items = new List<string>();
		public List<string> SelectedItems = new List<string>();
		public UcPopupLayer ucPopupLayer1;
		/// <summary>The layers chosen (layer mode).</summary>
		public List<string> Layerlist => ucPopupLayer1.selectedLayers.ToList();
		private ListBox listBox1;
		private Button buttonOK;
		private Button buttonCancel;

		public OffsetPointsDialog(Document doc)
		{
			document = doc;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.listBox1 = new ListBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.ucPopupLayer1 = new UcPopupLayer();
			this.listBox1.Name = "listBox1";
			this.listBox1.SelectionMode = SelectionMode.MultiSimple;
			this.listBox1.SetBounds(12, 12, 260, 200);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonOK.SetBounds(116, 222, 75, 23);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.SetBounds(197, 222, 75, 23);
			this.ucPopupLayer1.Name = "ucPopupLayer1";
			this.ucPopupLayer1.Visible = false;
			this.ClientSize = new System.Drawing.Size(284, 257);
			this.Controls.AddRange(new Control[] { this.listBox1, this.buttonOK, this.buttonCancel, this.ucPopupLayer1 });
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.Name = "OffsetPointsDialog";
			this.Text = "Select Layers";
			this.Load += new EventHandler(this.OffsetPointsDialog_Load);
		}

		private void OffsetPointsDialog_Load(object sender, EventArgs e)
		{
			if (Mode != 2 && Items.Count == 0)
			{
				Items.AddRange(LayerNameLists.Read(document, ""));
			}
			listBox1.Items.AddRange(Items.Cast<object>().ToArray());
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			SelectedItems = listBox1.SelectedItems.Cast<string>().ToList();
			ucPopupLayer1.selectedLayers = SelectedItems.ToArray();
			DialogResult = DialogResult.OK;
		}
	}
}
