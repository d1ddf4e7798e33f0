using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRADATOR.Model;
using JalreTec;

namespace Hangers
{
	/// <summary>
	/// The point-comparison dialog: reads a points file (as the import dialog reads it) and lists, for
	/// each of its points, the drawing's point with the same number and how far the file's point lies
	/// from it (in drawing units); a point the drawing lacks is listed as not found.
	/// </summary>
	public sealed class ComparisonOptions : Form
	{
		public AppHost SecurityModule;
		/// <summary>The drawing's units (a UnitsValue).</summary>
		public int UnitValue;
		/// <summary>The drawing compared.</summary>
		public string project;
		public List<BuildingControlPoint> existingPoints = new List<BuildingControlPoint>();
		private TextBox textBoxFile;
		private Button buttonCompare, buttonClose;
		private DataGridView dataGridView1;

		/// <summary>The cloud browser is the program's; here the file is chosen by its path.</summary>
		public ComparisonOptions(Bim360Browser browser)
		{
			textBoxFile = new TextBox { Name = "textBoxFile", Bounds = new System.Drawing.Rectangle(12, 12, 379, 20) };
			buttonCompare = new Button { Name = "buttonCompare", Text = "Compare", Bounds = new System.Drawing.Rectangle(397, 10, 75, 23) };
			dataGridView1 = new DataGridView { Name = "dataGridView1", Bounds = new System.Drawing.Rectangle(12, 40, 460, 240), AllowUserToAddRows = false };
			foreach (string column in new[] { "Number", "Description", "dX", "dY", "dZ" })
			{
				dataGridView1.Columns.Add(column, column);
			}
			buttonClose = new Button { Name = "buttonClose", Text = "Close", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(397, 288, 75, 23) };
			buttonCompare.Click += (s, e) => Compare(textBoxFile.Text);
			Controls.AddRange(new Control[] { textBoxFile, buttonCompare, dataGridView1, buttonClose });
			CancelButton = buttonClose;
			ClientSize = new System.Drawing.Size(484, 323);
			Name = "ComparisonOptions";
			Text = "Compare Points";
		}

		private void Compare(string file)
		{
			dataGridView1.Rows.Clear();
			if (!File.Exists(file))
			{
				MessageBox.Show("The points file could not be found:\n" + file);
				return;
			}
			foreach (string[] row in File.ReadAllLines(file).Select(ImportDialogModel.ReadPoint).Where(r => r != null))
			{
				BuildingControlPoint filePt = ImportDialogModel.ToPoint(row);
				BuildingControlPoint existing = existingPoints.FirstOrDefault(p => p.PointString == filePt.PointString);
				if (existing == null)
				{
					dataGridView1.Rows.Add(filePt.PointString, filePt.PointDesc, "not found", "", "");
				}
				else
				{
					dataGridView1.Rows.Add(filePt.PointString, filePt.PointDesc, Format(filePt.Easting - existing.Easting),
						Format(filePt.Northing - existing.Northing), Format(filePt.Elevation - existing.Elevation));
				}
			}
		}

		private static string Format(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);
	}
}
