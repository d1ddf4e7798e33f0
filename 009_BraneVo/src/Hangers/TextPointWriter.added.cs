using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Hangers
{
	/// <summary>Shows an exported point file for editing, its coordinates rounded to the export's decimals (scale); Save writes the text back.</summary>
	public sealed partial class TextPointWriter : Form
	{
		private string file;
		private TextBox textPoints;
		private Button buttonSave, buttonCancel;

		public TextPointWriter()
		{
			this.textPoints = new TextBox { Name = "textPoints", Multiline = true, ScrollBars = ScrollBars.Both, Bounds = new System.Drawing.Rectangle(12, 12, 460, 200) };
			this.buttonSave = new Button { Name = "buttonSave", Text = "Save", Bounds = new System.Drawing.Rectangle(316, 222, 75, 23) };
			this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Close", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(397, 222, 75, 23) };
			this.Controls.AddRange(new Control[] { this.textPoints, this.buttonSave, this.buttonCancel });
			this.ClientSize = new System.Drawing.Size(484, 257);
			this.CancelButton = this.buttonCancel;
			this.Name = "TextPointWriter";
			this.Text = "Point File";
		}

		public void SetProjectName(string name) => Text = "Point File - " + name;

		public void LoadFile(string path, int decimals)
		{
			file = path;
			textPoints.Lines = File.ReadAllLines(path).Select(l => string.Join(",", l.Split(',').Select(f =>
				double.TryParse(f, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) && f.Contains(".")
					? Math.Round(v, decimals).ToString(CultureInfo.InvariantCulture) : f))).ToArray();
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			if (file != null) File.WriteAllLines(file, textPoints.Lines);
			DialogResult = DialogResult.OK;
		}
	}
}
