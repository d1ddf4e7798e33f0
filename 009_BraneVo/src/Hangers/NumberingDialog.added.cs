using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using DRADATOR;

namespace Hangers
{
	/// <summary>
	/// The numbering choices of GTPS_NumberPts: the system to number (NONE = all), the start number,
	/// the corner numbering starts from, only the selected points, hidden points too. OK stores the
	/// choices in the drawing (_dInfo_), where PointEntry.NumbPointsHDandEP reads them.
	/// </summary>
	public sealed partial class NumberingDialog : Form
	{
		private static readonly PipeStatusKind[] Corners = { PipeStatusKind.LowerLeft, PipeStatusKind.UpperLeft, PipeStatusKind.LowerRight, PipeStatusKind.UpperRight };
		private readonly Document document;
		public PlacementOptions mWorkingVariables = new PlacementOptions();
		public BlockDataReader _dInfo_;
		public bool IsSelected;
		public bool IsHidden;
		private ComboBox comboSystem;
		private TextBox textStart;
		private ComboBox comboCorner;
		private CheckBox checkSelected;
		private CheckBox checkHidden;
		private Button buttonOK;
		private Button buttonCancel;

		public NumberingDialog(Document doc)
		{
			document = doc;
			_dInfo_ = new BlockDataReader(doc);
			InitializeComponent();
			var ints = _dInfo_.ReadIntValues();
			var texts = _dInfo_.ReadStringValues();
			textStart.Text = (ints.TryGetValue(BlockDataReader.NumberStartKey, out int s) ? s : 1).ToString();
			comboCorner.SelectedIndex = Math.Max(0, Array.IndexOf(Corners, ints.TryGetValue(BlockDataReader.NumberCornerKey, out int c) ? (PipeStatusKind)c : PipeStatusKind.LowerLeft));
			comboSystem.SelectedItem = texts.TryGetValue(BlockDataReader.NumberSystemKey, out string sys) && comboSystem.Items.Contains(sys) ? sys : "NONE";
		}

		private void InitializeComponent()
		{
			this.comboSystem = new ComboBox { Name = "comboSystem", DropDownStyle = ComboBoxStyle.DropDownList };
			this.comboSystem.Items.AddRange(Enum.GetNames(typeof(MEPsystem)));
			this.comboSystem.SetBounds(120, 12, 150, 21);
			this.textStart = new TextBox { Name = "textStart" };
			this.textStart.SetBounds(120, 40, 150, 20);
			this.comboCorner = new ComboBox { Name = "comboCorner", DropDownStyle = ComboBoxStyle.DropDownList };
			this.comboCorner.Items.AddRange(new object[] { "LowerLeft", "UpperLeft", "LowerRight", "UpperRight" });
			this.comboCorner.SetBounds(120, 68, 150, 21);
			this.checkSelected = new CheckBox { Name = "checkSelected", Text = "Selected points only" };
			this.checkSelected.SetBounds(12, 96, 258, 20);
			this.checkHidden = new CheckBox { Name = "checkHidden", Text = "Include hidden points" };
			this.checkHidden.SetBounds(12, 120, 258, 20);
			this.buttonOK = new Button { Name = "buttonOK", Text = "OK" };
			this.buttonOK.SetBounds(114, 150, 75, 23);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			this.buttonCancel.SetBounds(195, 150, 75, 23);
			this.Controls.AddRange(new Control[] { new Label { Text = "System", Bounds = new System.Drawing.Rectangle(12, 15, 100, 20) }, this.comboSystem,
				new Label { Text = "Start number", Bounds = new System.Drawing.Rectangle(12, 43, 100, 20) }, this.textStart,
				new Label { Text = "Start corner", Bounds = new System.Drawing.Rectangle(12, 71, 100, 20) }, this.comboCorner,
				this.checkSelected, this.checkHidden, this.buttonOK, this.buttonCancel });
			this.ClientSize = new System.Drawing.Size(284, 185);
			this.CancelButton = this.buttonCancel;
			this.Name = "NumberingDialog";
			this.Text = "Number Points";
		}

		/// <summary>Sets the choices from a command string "Sel,types,Loc1,Loc2": Sel 1 = selected points only; types one
		/// digit per system (Duct, Pipe, Sleeve, Wall, Elec, Hanger), the first 1 picks that system, none picks all; Loc1 the
		/// start corner and Loc2 the corner opposite it (1 lower left, 2 upper left, 3 lower right, 4 upper right).
		/// False when the string does not read so; the choices then stay as they were.</summary>
		public bool SetPresetOptions(string[] args)
		{
			if (args.Length != 4 || args[1].Length != 6 || !int.TryParse(args[2], out int from) || !int.TryParse(args[3], out int to)
				|| from < 1 || from > 4 || from + to != 5)
			{
				return false;
			}
			checkSelected.Checked = args[0].Trim() == "1";
			int pick = args[1].IndexOf('1');
			comboSystem.SelectedItem = pick < 0 ? "NONE" : new[] { "DUCT", "PIPE", "SLEEVE", "WALL", "ELEC", "HANGER" }[pick];
			comboCorner.SelectedIndex = from - 1;
			return true;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (!int.TryParse(textStart.Text, out int start))
			{
				MessageBox.Show("The start number must be a whole number.", Text);
				return;
			}
			_dInfo_.IntValues[BlockDataReader.NumberStartKey] = start;
			_dInfo_.IntValues[BlockDataReader.NumberCornerKey] = (int)Corners[comboCorner.SelectedIndex];
			_dInfo_.StringValues[BlockDataReader.NumberSystemKey] = Convert.ToString(comboSystem.SelectedItem);
			_dInfo_.SaveIntValues();
			_dInfo_.SaveStringValues();
			IsSelected = checkSelected.Checked;
			IsHidden = checkHidden.Checked;
			mWorkingVariables.ActiveDocument = document;
			DialogResult = DialogResult.OK;
		}
	}
}
