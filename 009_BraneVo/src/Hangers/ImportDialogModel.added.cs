using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using DRADATOR.Model;
using JalreTec;
using SharedUtils;

namespace Hangers
{
	/// <summary>
	/// The point-import dialog: reads a points file (one point a line: number, northing, easting,
	/// elevation, description, comma-separated; lines whose coordinates don't read are skipped),
	/// lists the points and lets the user tick the control points; the others are the location
	/// points used to align them.
	/// </summary>
	public sealed partial class ImportDialogModel : Form
	{
		private readonly Func<string, Func<bool, Union2<Exception, Tuple<int, int, string>>>, Task<bool>> progress;

		public AppHost Security;
		public Document Doc;
		public int DrawingUnits;
		/// <summary>1: control points are imported.</summary>
		public int CmdType;
		public List<BuildingControlPoint> CtrlPts = new List<BuildingControlPoint>();
		public List<BuildingControlPoint> LocPts = new List<BuildingControlPoint>();
		public Label lbl_Directions;
		private TextBox textBoxFile, textBoxLevel, textBoxTolerance, textBoxLabelTolerance;
		private ComboBox comboBoxUnits;
		private DataGridView dataGridView1;
		private Button buttonLoad, buttonOK, buttonCancel;

		/// <summary>The cloud browser is the program's; here the file is chosen by its path.</summary>
		public ImportDialogModel(Bim360Browser browser, Func<string, Func<bool, Union2<Exception, Tuple<int, int, string>>>, Task<bool>> progressRunner)
		{
			progress = progressRunner;
			InitializeComponent();
		}

		/// <summary>The building (level) the points are saved to.</summary>
		public string SaveFieldPtstoBuilding { get => textBoxLevel.Text; set => textBoxLevel.Text = value ?? ""; }
		public string CtrlPtTolerance { get => textBoxTolerance.Text; set => textBoxTolerance.Text = value ?? ""; }
		public string LabelTolerance { get => textBoxLabelTolerance.Text; set => textBoxLabelTolerance.Text = value ?? ""; }
		/// <summary>The level name.</summary>
		public string XStrIn => textBoxLevel.Text;
		/// <summary>The points file.</summary>
		public string YStrIn => textBoxFile.Text;
		/// <summary>The file's units: 0 the drawing's, 1 feet, 2 inches, 3 meters, 4 US survey feet.</summary>
		public int Units => Math.Max(comboBoxUnits.SelectedIndex, 0);

		private void InitializeComponent()
		{
			lbl_Directions = new Label { Name = "lbl_Directions", Bounds = new System.Drawing.Rectangle(12, 9, 460, 40) };
			textBoxFile = new TextBox { Name = "textBoxFile", Bounds = new System.Drawing.Rectangle(12, 55, 379, 20) };
			buttonLoad = new Button { Name = "buttonLoad", Text = "Load", Bounds = new System.Drawing.Rectangle(397, 53, 75, 23) };
			dataGridView1 = new DataGridView { Name = "dataGridView1", Bounds = new System.Drawing.Rectangle(12, 82, 460, 200), AllowUserToAddRows = false };
			dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Control", HeaderText = "Control point" });
			foreach (string column in new[] { "Number", "Northing", "Easting", "Elevation", "Description" })
			{
				dataGridView1.Columns.Add(column, column);
			}
			textBoxLevel = new TextBox { Name = "textBoxLevel", Bounds = new System.Drawing.Rectangle(12, 290, 150, 20) };
			comboBoxUnits = new ComboBox { Name = "comboBoxUnits", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new System.Drawing.Rectangle(168, 290, 120, 20) };
			comboBoxUnits.Items.AddRange(new object[] { "Drawing units", "Feet", "Inches", "Meters", "US survey feet" });
			comboBoxUnits.SelectedIndex = 0;
			textBoxTolerance = new TextBox { Name = "textBoxTolerance", Text = "6", Bounds = new System.Drawing.Rectangle(294, 290, 86, 20) };
			textBoxLabelTolerance = new TextBox { Name = "textBoxLabelTolerance", Text = "10", Bounds = new System.Drawing.Rectangle(386, 290, 86, 20) };
			buttonOK = new Button { Name = "buttonOK", Text = "OK", Bounds = new System.Drawing.Rectangle(316, 320, 75, 23) };
			buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(397, 320, 75, 23) };
			buttonLoad.Click += (s, e) => LoadPoints(textBoxFile.Text);
			buttonOK.Click += buttonOK_Click;
			Controls.AddRange(new Control[] { lbl_Directions, textBoxFile, buttonLoad, dataGridView1, textBoxLevel, comboBoxUnits, textBoxTolerance, textBoxLabelTolerance, buttonOK, buttonCancel });
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(484, 355);
			Name = "ImportDialogModel";
			Text = "Import Points";
		}

		/// <summary>Lists the points of the file, reading it line by line through the progress runner.</summary>
		private void LoadPoints(string file)
		{
			dataGridView1.Rows.Clear();
			if (!File.Exists(file))
			{
				MessageBox.Show("The points file could not be found:\n" + file);
				return;
			}
			string[] lines = File.ReadAllLines(file);
			var rows = new List<string[]>();
			int next = 0;
			progress("Reading " + Path.GetFileName(file), cancelled =>
			{
				if (next < lines.Length)
				{
					string[] row = ReadPoint(lines[next]);
					if (row != null)
					{
						rows.Add(row);
					}
					next++;
				}
				return new Union2<Exception, Tuple<int, int, string>>(Tuple.Create(next, lines.Length, "Reading points"));
			}).Wait();
			foreach (string[] row in rows)
			{
				dataGridView1.Rows.Add(false, row[0], row[1], row[2], row[3], row[4]);
			}
		}

		/// <summary>Number, northing, easting, elevation and description of one line; null when the coordinates don't read.</summary>
		private static string[] ReadPoint(string line)
		{
			List<string> f = CsvUtils.parse(line.Trim());
			if (f.Count < 4)
			{
				return null;
			}
			for (int i = 1; i < 4; i++)
			{
				if (!double.TryParse(CsvUtils.decode(f[i]), NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				{
					return null;
				}
			}
			return new[] { CsvUtils.decode(f[0]), CsvUtils.decode(f[1]), CsvUtils.decode(f[2]), CsvUtils.decode(f[3]), f.Count > 4 ? CsvUtils.decode(f[4]) : "" };
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			CtrlPts = new List<BuildingControlPoint>();
			LocPts = new List<BuildingControlPoint>();
			foreach (DataGridViewRow row in dataGridView1.Rows)
			{
				var pt = new BuildingControlPoint();
				List<string> number = LocationPoint.ParsePointString(Convert.ToString(row.Cells[1].Value));
				pt.PointPrefix = number[0];
				pt.PointNumber = double.TryParse(number[1], out double n) ? n : 0;
				pt.Northing = double.Parse(Convert.ToString(row.Cells[2].Value), CultureInfo.InvariantCulture);
				pt.Easting = double.Parse(Convert.ToString(row.Cells[3].Value), CultureInfo.InvariantCulture);
				pt.Elevation = double.Parse(Convert.ToString(row.Cells[4].Value), CultureInfo.InvariantCulture);
				pt.PointDesc = Convert.ToString(row.Cells[5].Value);
				(Convert.ToBoolean(row.Cells[0].Value) ? CtrlPts : LocPts).Add(pt);
			}
			DialogResult = DialogResult.OK;
		}
	}
}
