using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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
	/// elevation, description and an optional utility code, comma-separated; lines whose coordinates
	/// don't read are skipped; a file name without folder is looked for in the chosen folder), lists
	/// the points and lets the user tick the control points; the others are the location points
	/// used to align them.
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
		/// <summary>The folders offered for the points file.</summary>
		public List<string> FolderList = new List<string>();
		/// <summary>Every point of the file.</summary>
		public List<BuildingControlPoint> importPoints = new List<BuildingControlPoint>();
		/// <summary>The drawing's current UCS (a Matrix3d); null without a document.</summary>
		public object UCS;
		private TextBox textBoxFile, textBoxLevel, textBoxTolerance, textBoxLabelTolerance, textBoxPrefix, textBoxNorthing, textBoxEasting;
		private ComboBox comboBoxUnits, comboBoxFolder, comboBoxCoordinates;
		private CheckBox checkBoxScaleFactor;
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
		public int selectedUnit => Math.Max(comboBoxUnits.SelectedIndex, 0);
		public string Units => comboBoxUnits.Text;
		/// <summary>The layer prefix of the imported points.</summary>
		public string selectedPrefix => textBoxPrefix.Text;
		public string northing { get => textBoxNorthing.Text; set => textBoxNorthing.Text = value ?? ""; }
		public string easting { get => textBoxEasting.Text; set => textBoxEasting.Text = value ?? ""; }
		/// <summary>"World" or "UCS": the system the file's coordinates are given in.</summary>
		public string Coordinates => comboBoxCoordinates.Text;
		/// <summary>Keeps the existing points' elevations when they are moved.</summary>
		public bool includeScaleFactor => checkBoxScaleFactor.Checked;

		private void InitializeComponent()
		{
			lbl_Directions = new Label { Name = "lbl_Directions", Bounds = new System.Drawing.Rectangle(12, 9, 460, 40) };
			textBoxFile = new TextBox { Name = "textBoxFile", Bounds = new System.Drawing.Rectangle(12, 55, 379, 20) };
			buttonLoad = new Button { Name = "buttonLoad", Text = "Load", Bounds = new System.Drawing.Rectangle(397, 53, 75, 23) };
			dataGridView1 = new DataGridView { Name = "dataGridView1", Bounds = new System.Drawing.Rectangle(12, 82, 460, 200), AllowUserToAddRows = false };
			dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Control", HeaderText = "Control point" });
			foreach (string column in new[] { "Number", "Northing", "Easting", "Elevation", "Description", "Code" })
			{
				dataGridView1.Columns.Add(column, column);
			}
			textBoxLevel = new TextBox { Name = "textBoxLevel", Bounds = new System.Drawing.Rectangle(12, 290, 150, 20) };
			comboBoxUnits = new ComboBox { Name = "comboBoxUnits", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new System.Drawing.Rectangle(168, 290, 120, 20) };
			comboBoxUnits.Items.AddRange(new object[] { "Drawing units", "Feet", "Inches", "Meters", "US survey feet" });
			comboBoxUnits.SelectedIndex = 0;
			textBoxTolerance = new TextBox { Name = "textBoxTolerance", Text = "6", Bounds = new System.Drawing.Rectangle(294, 290, 86, 20) };
			textBoxLabelTolerance = new TextBox { Name = "textBoxLabelTolerance", Text = "10", Bounds = new System.Drawing.Rectangle(386, 290, 86, 20) };
			textBoxPrefix = new TextBox { Name = "textBoxPrefix", Text = "IMPORT", Bounds = new System.Drawing.Rectangle(12, 320, 70, 20) };
			textBoxNorthing = new TextBox { Name = "textBoxNorthing", Text = "6", Bounds = new System.Drawing.Rectangle(88, 320, 50, 20) };
			textBoxEasting = new TextBox { Name = "textBoxEasting", Text = "10", Bounds = new System.Drawing.Rectangle(144, 320, 50, 20) };
			comboBoxCoordinates = new ComboBox { Name = "comboBoxCoordinates", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new System.Drawing.Rectangle(200, 320, 70, 20) };
			comboBoxCoordinates.Items.AddRange(new object[] { "World", "UCS" });
			comboBoxCoordinates.SelectedIndex = 0;
			checkBoxScaleFactor = new CheckBox { Name = "checkBoxScaleFactor", Text = "Keep elevations", Bounds = new System.Drawing.Rectangle(276, 320, 110, 20) };
			comboBoxFolder = new ComboBox { Name = "comboBoxFolder", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new System.Drawing.Rectangle(12, 350, 460, 20) };
			buttonOK = new Button { Name = "buttonOK", Text = "OK", Bounds = new System.Drawing.Rectangle(316, 380, 75, 23) };
			buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(397, 380, 75, 23) };
			buttonLoad.Click += (s, e) => LoadPoints(textBoxFile.Text);
			buttonOK.Click += buttonOK_Click;
			Controls.AddRange(new Control[] { lbl_Directions, textBoxFile, buttonLoad, dataGridView1, textBoxLevel, comboBoxUnits, textBoxTolerance, textBoxLabelTolerance,
				textBoxPrefix, textBoxNorthing, textBoxEasting, comboBoxCoordinates, checkBoxScaleFactor, comboBoxFolder, buttonOK, buttonCancel });
			CancelButton = buttonCancel;
			Load += (s, e) => comboBoxFolder.Items.AddRange(FolderList.Where(f => !string.IsNullOrEmpty(f)).Distinct().Cast<object>().ToArray());
			ClientSize = new System.Drawing.Size(484, 415);
			Name = "ImportDialogModel";
			Text = "Import Points";
		}

		/// <summary>Lists the points of the file, reading it line by line through the progress runner.</summary>
		private void LoadPoints(string file)
		{
			dataGridView1.Rows.Clear();
			if (!Path.IsPathRooted(file) && comboBoxFolder.SelectedItem != null)
			{
				file = Path.Combine((string)comboBoxFolder.SelectedItem, file);
			}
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
				dataGridView1.Rows.Add(false, row[0], row[1], row[2], row[3], row[4], row[5]);
			}
		}

		/// <summary>Number, northing, easting, elevation, description and code of one line; null when the coordinates don't read.</summary>
		internal static string[] ReadPoint(string line)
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
			return new[] { CsvUtils.decode(f[0]), CsvUtils.decode(f[1]), CsvUtils.decode(f[2]), CsvUtils.decode(f[3]),
				f.Count > 4 ? CsvUtils.decode(f[4]) : "", f.Count > 5 ? CsvUtils.decode(f[5]) : "" };
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			CtrlPts = new List<BuildingControlPoint>();
			LocPts = new List<BuildingControlPoint>();
			importPoints = new List<BuildingControlPoint>();
			foreach (DataGridViewRow row in dataGridView1.Rows)
			{
				BuildingControlPoint pt = ToPoint(Enumerable.Range(1, 6).Select(i => Convert.ToString(row.Cells[i].Value)).ToArray());
				(Convert.ToBoolean(row.Cells[0].Value) ? CtrlPts : LocPts).Add(pt);
				importPoints.Add(pt);
			}
			UCS = Doc != null ? (object)Doc.Editor.CurrentUserCoordinateSystem : null;
			DialogResult = DialogResult.OK;
		}

		/// <summary>The point of a line read by ReadPoint.</summary>
		internal static BuildingControlPoint ToPoint(string[] row)
		{
			var pt = new BuildingControlPoint();
			List<string> number = LocationPoint.ParsePointString(row[0]);
			pt.PointPrefix = number[0];
			pt.PointNumber = double.TryParse(number[1], out double n) ? n : 0;
			pt.Northing = double.Parse(row[1], CultureInfo.InvariantCulture);
			pt.Easting = double.Parse(row[2], CultureInfo.InvariantCulture);
			pt.Elevation = double.Parse(row[3], CultureInfo.InvariantCulture);
			pt.PointDesc = row[4];
			pt.UtilityCode = row[5];
			return pt;
		}
	}
}
