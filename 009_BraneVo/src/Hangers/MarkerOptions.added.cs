using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using DRADATOR.Model;

namespace Hangers
{
	/// <summary>
	/// The building-control-point dialog: number, placement key, description, level, scale and
	/// angle. Its buttons give the placement mode: Pick (Yes), Enter X,Y,Z (OK), Pick repeatedly
	/// (Retry), Grid intersections (Ignore), Done (Cancel).
	/// </summary>
	public sealed partial class MarkerOptions : Form
	{
		private readonly Document document;
		public BlockDataReader db_prefix;
		public int gridchk;
		public List<string> ControlPointDescList = new List<string>();
		private TextBox textBoxNumber, textBoxKey, textBoxLevel, textBoxScale, textBoxAngle;
		private ComboBox comboBoxDescription;

		public MarkerOptions(Document doc, string pointNumber)
		{
			document = doc;
			InitializeComponent();
			PointNumbertxbx = pointNumber;
		}

		public string PointNumbertxbx { get => textBoxNumber.Text; set => textBoxNumber.Text = value; }
		public string PlacemntKey { get => textBoxKey.Text; set => textBoxKey.Text = value; }
		public string Description { get => comboBoxDescription.Text; set => comboBoxDescription.Text = value; }
		public string ScltbxControl { get => textBoxScale.Text; set => textBoxScale.Text = value; }
		public string Scltbx_Angl_Ctrl { get => textBoxAngle.Text; set => textBoxAngle.Text = value; }

		/// <summary>A control point made from the dialog's values (placed later at the picked point).</summary>
		public BuildingControlPoint NewCOntrolPoint
		{
			get
			{
				var cp = new BuildingControlPoint();
				List<string> parts = LocationPoint.ParsePointString(PointNumbertxbx ?? "");
				cp.PointPrefix = parts[0];
				cp.PointNumber = double.TryParse(parts[1], out double n) ? n : 1;
				cp.PlacementKey = PlacemntKey;
				cp.PointDesc = Description ?? "";
				cp.Level = textBoxLevel.Text;
				if (double.TryParse(ScltbxControl, NumberStyles.Float, CultureInfo.InvariantCulture, out double scale) && scale > 0)
				{
					cp.Scale = new Scale3d(scale);
				}
				return cp;
			}
		}

		private TextBox AddField(string name, string label, int row)
		{
			Controls.Add(new Label { Text = label, Bounds = new System.Drawing.Rectangle(12, 15 + 26 * row, 100, 20) });
			var box = new TextBox { Name = name, Bounds = new System.Drawing.Rectangle(120, 12 + 26 * row, 180, 20) };
			Controls.Add(box);
			return box;
		}

		private void AddButton(string name, string text, DialogResult result, int column)
		{
			var b = new Button { Name = name, Text = text, DialogResult = result, Bounds = new System.Drawing.Rectangle(12 + 96 * (column % 3), 170 + 28 * (column / 3), 90, 24) };
			Controls.Add(b);
		}

		private void InitializeComponent()
		{
			this.textBoxNumber = AddField("textBoxNumber", "Point number", 0);
			this.textBoxKey = AddField("textBoxKey", "Placement key", 1);
			Controls.Add(new Label { Text = "Description", Bounds = new System.Drawing.Rectangle(12, 67, 100, 20) });
			this.comboBoxDescription = new ComboBox { Name = "comboBoxDescription", Bounds = new System.Drawing.Rectangle(120, 64, 180, 21) };
			Controls.Add(this.comboBoxDescription);
			this.textBoxLevel = AddField("textBoxLevel", "Level", 3);
			this.textBoxScale = AddField("textBoxScale", "Scale", 4);
			this.textBoxAngle = AddField("textBoxAngle", "Angle", 5);
			AddButton("buttonPick", "Pick", DialogResult.Yes, 0);
			AddButton("buttonXYZ", "Enter X,Y,Z", DialogResult.OK, 1);
			AddButton("buttonRepeat", "Pick repeatedly", DialogResult.Retry, 2);
			AddButton("buttonGrid", "Grid", DialogResult.Ignore, 3);
			AddButton("buttonDone", "Done", DialogResult.Cancel, 4);
			this.ClientSize = new System.Drawing.Size(312, 230);
			this.Name = "MarkerOptions";
			this.Text = "Building Control Points";
			this.Load += (s, e) => comboBoxDescription.Items.AddRange(ControlPointDescList.Union(db_prefix?.DescriptionList ?? new List<string>()).Cast<object>().ToArray());
		}
	}
}
