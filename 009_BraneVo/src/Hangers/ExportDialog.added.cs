using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using DRADATOR.Model;

namespace Hangers
{
	/// <summary>The location points chosen in the drawing to narrow an export to.</summary>
	public sealed class CrossPointSelection
	{
		public List<LocationPoint> pCrossListSelection = new List<LocationPoint>();
	}

	/// <summary>
	/// GTPS_Export's dialog: the export folder and job name (pVariables.SystemCode/NoteText), the UCS the points are
	/// written in, the filter options (kept in the drawing for the next export), continue on unresolved duplicates,
	/// and the follow-up outputs (DXF of the drawing, text point file, DXF points, job image). With "Selection" the
	/// export is narrowed to the location points selected in the drawing (CrossFilter).
	/// </summary>
	public sealed partial class ExportDialog : Form
	{
		private readonly Document document;
		public ProjectData pVariables;
		public string DefDwgWorkingDir = "";
		public string UCS2Export = "World";
		public object MyCoords;
		public CrossPointSelection CrossFilter;
		private readonly Dictionary<string, CheckBox> options = new Dictionary<string, CheckBox>();
		private TextBox textFolder, textJob, textUcs;
		private CheckBox checkContinue, checkDxf, checkTextPoints, checkDxfPoints, checkJobImage;
		private Button buttonOK, buttonCancel;

		public ExportDialog(Document doc)
		{
			document = doc;
			pVariables = new ProjectData(doc);
			InitializeComponent();
		}

		private bool Option(string key) => options[key].Checked;
		private void Option(string key, bool value) => options[key].Checked = value;
		public bool StartLocation { get => Option(BlockDataReader.LastTableExportRange); set => Option(BlockDataReader.LastTableExportRange, value); }
		public bool CurrentLocation { get => Option(BlockDataReader.LastTableViewRange); set => Option(BlockDataReader.LastTableViewRange, value); }
		public bool Selection { get => Option(BlockDataReader.LastTableSelRange); set => Option(BlockDataReader.LastTableSelRange, value); }
		public bool NumberSearch { get => Option(BlockDataReader.LastTableNameSearchRange); set => Option(BlockDataReader.LastTableNameSearchRange, value); }
		public bool NumberSearch2 { get => Option(BlockDataReader.LastTableNameSearchRange2); set => Option(BlockDataReader.LastTableNameSearchRange2, value); }
		public bool NumberRange { get => Option(BlockDataReader.LastTableMinMaxRange); set => Option(BlockDataReader.LastTableMinMaxRange, value); }
		public bool VessNumbersCompare { get => Option(BlockDataReader.LastTableNameVsRange); set => Option(BlockDataReader.LastTableNameVsRange, value); }
		public bool ContinueExport => checkContinue.Checked;
		public bool ShowFile => checkDxf.Checked;
		public bool ExportTextPoints => checkTextPoints.Checked;
		public bool ExportDxfPoints => checkDxfPoints.Checked;
		public bool ExportJobImage => checkJobImage.Checked;

		private void InitializeComponent()
		{
			var controls = new List<Control>();
			int y = 12;
			TextBox Text(string name, string label)
			{
				controls.Add(new Label { Text = label, Bounds = new System.Drawing.Rectangle(12, y + 3, 100, 20) });
				var t = new TextBox { Name = name, Bounds = new System.Drawing.Rectangle(120, y, 250, 20) };
				controls.Add(t);
				y += 28;
				return t;
			}
			CheckBox Check(string name, string label)
			{
				var c = new CheckBox { Name = name, Text = label, Bounds = new System.Drawing.Rectangle(12, y, 358, 20) };
				controls.Add(c);
				y += 24;
				return c;
			}
			this.textFolder = Text("textFolder", "Export folder");
			this.textJob = Text("textJob", "Job name");
			this.textUcs = Text("textUcs", "UCS");
			foreach (var o in new[] { (BlockDataReader.LastTableExportRange, "From the start location"), (BlockDataReader.LastTableViewRange, "In the current view"),
				(BlockDataReader.LastTableSelRange, "Selection"), (BlockDataReader.LastTableNameSearchRange, "Number search"),
				(BlockDataReader.LastTableNameSearchRange2, "Second number search"), (BlockDataReader.LastTableMinMaxRange, "Number range"),
				(BlockDataReader.LastTableNameVsRange, "Compare numbers") })
			{
				options[o.Item1] = Check("check" + o.Item1, o.Item2);
			}
			this.checkContinue = Check("checkContinue", "Continue with unresolved duplicates");
			this.checkDxf = Check("checkDxf", "Create a DXF file");
			this.checkTextPoints = Check("checkTextPoints", "Show the point file");
			this.checkDxfPoints = Check("checkDxfPoints", "Write the points as DXF");
			this.checkJobImage = Check("checkJobImage", "Write the job image");
			this.buttonOK = new Button { Name = "buttonOK", Text = "OK", Bounds = new System.Drawing.Rectangle(214, y + 6, 75, 23) };
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(295, y + 6, 75, 23) };
			controls.Add(this.buttonOK);
			controls.Add(this.buttonCancel);
			this.Controls.AddRange(controls.ToArray());
			this.ClientSize = new System.Drawing.Size(384, y + 40);
			this.CancelButton = this.buttonCancel;
			this.Name = "ExportDialog";
			this.Text = "Export Points";
			this.Load += (s, e) => { textFolder.Text = pVariables.SystemCode; textJob.Text = pVariables.NoteText; textUcs.Text = UCS2Export; };
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			pVariables.SystemCode = textFolder.Text;
			pVariables.NoteText = textJob.Text;
			if (textUcs.Text != UCS2Export)
			{
				bool found = false;
				object m = BlockInserter.GetUcsMatrix(document, textUcs.Text, ref found);
				if (!found)
				{
					MessageBox.Show("The drawing has no UCS named " + textUcs.Text + ".", Text);
					return;
				}
				UCS2Export = textUcs.Text;
				MyCoords = m;
			}
			new BlockDataReader(document).SaveExportItems(options.Where(o => o.Value.Checked).Select(o => o.Key));
			if (Selection)
			{
				var picked = new ProjectData(document);
				picked.SetEntPoints(SelectionProvider.GetPickFirstSet(document));
				CrossFilter = new CrossPointSelection { pCrossListSelection = picked.LocationPoints };
				pVariables.IsModified = true;
			}
			pVariables.IsReady = true;
			DialogResult = DialogResult.OK;
		}
	}
}
