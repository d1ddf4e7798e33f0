using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>Shows an exported point file (number, northing, easting, elevation, description per line); OK writes its points
	/// as a DXF file ("&lt;project&gt;.dxf" beside it): one POINT per line, on a layer named after the point number.</summary>
	public sealed partial class DxfPointWriter : Form
	{
		private string projectName = "";
		private string sourceFile;
		private TextBox textPoints;
		private Button buttonOK, buttonCancel;

		public DxfPointWriter()
		{
			this.textPoints = new TextBox { Name = "textPoints", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Bounds = new System.Drawing.Rectangle(12, 12, 460, 200) };
			this.buttonOK = new Button { Name = "buttonOK", Text = "Write DXF", Bounds = new System.Drawing.Rectangle(316, 222, 75, 23) };
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Close", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(397, 222, 75, 23) };
			this.Controls.AddRange(new Control[] { this.textPoints, this.buttonOK, this.buttonCancel });
			this.ClientSize = new System.Drawing.Size(484, 257);
			this.CancelButton = this.buttonCancel;
			this.Name = "DxfPointWriter";
			this.Text = "DXF Points";
		}

		public void SetProjectName(string name) => projectName = name ?? "";

		public void LoadFile(string file)
		{
			sourceFile = file;
			textPoints.Text = File.ReadAllText(file);
		}

		public string DxfFile => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sourceFile)), projectName + ".dxf");

		private void buttonOK_Click(object sender, EventArgs e)
		{
			var points = new List<(string, Point3d)>();
			foreach (string line in File.ReadAllLines(sourceFile))
			{
				string[] f = line.Split(',', '\t', ' ');
				if (f.Length >= 4 && double.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y)
					&& double.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) && double.TryParse(f[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
				{
					points.Add((f[0], new Point3d(x, y, z)));
				}
			}
			WriteDxf(DxfFile, points);
			DialogResult = DialogResult.OK;
		}

		/// <summary>A DXF file whose ENTITIES section holds one POINT per (layer, position).</summary>
		internal static void WriteDxf(string file, IEnumerable<(string, Point3d)> points)
		{
			var lines = new List<string> { "0", "SECTION", "2", "ENTITIES" };
			foreach (var (layer, p) in points)
			{
				lines.AddRange(new[] { "0", "POINT", "8", string.IsNullOrEmpty(layer) ? "0" : layer, "10", p.X.ToString(CultureInfo.InvariantCulture),
					"20", p.Y.ToString(CultureInfo.InvariantCulture), "30", p.Z.ToString(CultureInfo.InvariantCulture) });
			}
			lines.AddRange(new[] { "0", "ENDSEC", "0", "EOF" });
			File.WriteAllLines(file, lines);
		}
	}
}
