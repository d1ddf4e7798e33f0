using System;
using System.Linq;
using System.Windows.Forms;

namespace Hangers
{
	/// <summary>The add-in's settings as a name/value grid; OK keeps the edits, the add-in saves them when it unloads.</summary>
	public sealed partial class AltSettingsForm : Form
	{
		private DataGridView dataGridView1;
		private Button buttonOK;
		private Button buttonCancel;

		public AltSettingsForm()
		{
			InitializeComponent();
			foreach (var kv in WELCOME.WELCOME.Settings.OrderBy(kv => kv.Key))
			{
				dataGridView1.Rows.Add(kv.Key, kv.Value);
			}
		}

		private void InitializeComponent()
		{
			this.dataGridView1 = new DataGridView();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.Columns.Add("Setting", "Setting");
			this.dataGridView1.Columns.Add("Value", "Value");
			this.dataGridView1.SetBounds(12, 12, 360, 200);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonOK.SetBounds(216, 222, 75, 23);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.SetBounds(297, 222, 75, 23);
			this.ClientSize = new System.Drawing.Size(384, 257);
			this.Controls.AddRange(new Control[] { this.dataGridView1, this.buttonOK, this.buttonCancel });
			this.CancelButton = this.buttonCancel;
			this.Name = "AltSettingsForm";
			this.Text = "Alternate Settings";
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow row in dataGridView1.Rows)
			{
				string key = Convert.ToString(row.Cells[0].Value);
				if (!string.IsNullOrEmpty(key)) WELCOME.WELCOME.Settings[key] = Convert.ToString(row.Cells[1].Value);
			}
			DialogResult = DialogResult.OK;
		}
	}
}
