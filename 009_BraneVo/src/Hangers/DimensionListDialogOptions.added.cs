using System;
using System.Data;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>
	/// The list of dimensions whose text is overridden: row i of Table (measured value, override
	/// text) is the dimension DimensionIds[i]. Remove gives the selected rows' dimensions their
	/// measured value back and drops the rows.
	/// </summary>
	public sealed partial class DimensionListDialogOptions : Form
	{
		public DataTable Table;
		public ObjectIdCollection DimensionIds;
		public Document Document;
		private DataGridView dataGridView1;
		private Button buttonRemove;
		private Button buttonClose;

		public DimensionListDialogOptions()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.dataGridView1 = new DataGridView { Name = "dataGridView1", AllowUserToAddRows = false, ReadOnly = true };
			this.dataGridView1.SetBounds(12, 12, 360, 200);
			this.buttonRemove = new Button { Name = "buttonRemove", Text = "Remove" };
			this.buttonRemove.SetBounds(216, 222, 75, 23);
			this.buttonRemove.Click += new EventHandler(this.buttonRemove_Click);
			this.buttonClose = new Button { Name = "buttonClose", Text = "Close", DialogResult = DialogResult.OK };
			this.buttonClose.SetBounds(297, 222, 75, 23);
			this.ClientSize = new System.Drawing.Size(384, 257);
			this.Controls.AddRange(new Control[] { this.dataGridView1, this.buttonRemove, this.buttonClose });
			this.CancelButton = this.buttonClose;
			this.Name = "DimensionListDialogOptions";
			this.Text = "Dimension Text Overrides";
			this.Load += (s, e) => dataGridView1.DataSource = Table;
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			using (Document.LockDocument())
			using (Transaction t = Document.TransactionManager.StartTransaction())
			{
				for (int i = Table.Rows.Count - 1; i >= 0; i--)
				{
					if (!dataGridView1.Rows[i].Selected) continue;
					((Dimension)t.GetObject(DimensionIds[i], OpenMode.ForWrite)).DimensionText = "";
					Table.Rows.RemoveAt(i);
					DimensionIds.RemoveAt(i);
				}
				t.Commit();
			}
		}
	}
}
