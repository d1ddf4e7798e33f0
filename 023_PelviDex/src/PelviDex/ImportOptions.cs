using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using JalreTec;
using SharedUtils;
using Support;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

namespace PelviDex
{
    /// <summary>
    /// The point import dialog: reads a point file (one point a line: "number,x,y,z[,description]"),
    /// lists its points to check, and keeps the options the import commands read. OK puts the checked
    /// points into UsedList in feet, converted from the unit shown (existingOption: 1 feet, 2 inches,
    /// 3 metres, 4 US survey feet); selected4Pts keeps them in that unit, which CmdImportAutomatePts converts.
    /// </summary>
    public class ImportOptions : Form
    {
        public TextBox txtFile = new TextBox { Name = "txtFile", Left = 10, Top = 10, Width = 300 };
        public Button btnRead = new Button { Name = "btnRead", Text = "Read", Left = 320, Top = 8, Width = 60 };
        public CheckedListBox lstPoints = new CheckedListBox { Name = "lstPoints", Left = 10, Top = 40, Width = 370, Height = 160, CheckOnClick = true };
        public ComboBox cbUnits = new ComboBox { Name = "cbUnits", Left = 10, Top = 210, Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBox cbAlign = new ComboBox { Name = "cbAlign", Left = 140, Top = 210, Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
        public NumericUpDown nudRotation = new NumericUpDown { Name = "nudRotation", Left = 230, Top = 210, Width = 60, Minimum = 1, Maximum = 4, Value = 1 };
        public TextBox txtRadius = new TextBox { Name = "txtRadius", Left = 300, Top = 210, Width = 80, Text = "0" };
        public CheckBox chkPairs = new CheckBox { Name = "chkPairs", Text = "Match pairs", Left = 10, Top = 240, Width = 110 };
        public CheckBox chkBackup = new CheckBox { Name = "chkBackup", Text = "Backup points", Left = 130, Top = 240, Width = 110 };
        public CheckBox chkMatch = new CheckBox { Name = "chkMatch", Text = "Match numbers", Left = 250, Top = 240, Width = 130 };
        public Label lblSystem = new Label { Name = "lblSystem", Left = 10, Top = 270, Width = 370 };

        private readonly Document doc;
        private readonly Bim360Browser browser;
        private readonly Func<string, Func<bool, Union2<Exception, Tuple<int, int, string>>>, Task<bool>> progress;
        private List<BuildingControlPoint> filePoints = new List<BuildingControlPoint>();

        public SecuritySettings ModuleSecurity;
        public SecuritySettings moduleSecurity { get => ModuleSecurity; set => ModuleSecurity = value; }
        public int cursor;
        public int width;
        public int m_total;
        public int iCount;
        /// <summary>The coordinate system offered first: its name and its SiteTransform or family instance.</summary>
        public string sSelect;
        public object fsDoc;
        public List<BuildingControlPoint> UsedList = new List<BuildingControlPoint>();
        public List<BuildingControlPoint> selected4Pts = new List<BuildingControlPoint>();
        public List<LocationPointRev> existingClPtsRev = new List<LocationPointRev>();
        public bool bMatch;
        public bool bPairs;
        public bool checkBackup;
        /// <summary>1 leaves the points as read; 2 to 4 turn them by 90, 180 or 270 degrees.</summary>
        public int rotation = 1;
        /// <summary>"SDS2" when the file's -1/-2 elevation points locate it on two grid crossings.</summary>
        public string align = "";
        public int existingOption = 1;
        public double searchRadius;
        /// <summary>Optional alignments: an offset point, a coordinate system, a project-to-site transform.</summary>
        public LocationPoint customPoint;
        public ImportMeterFile matrix3d;
        public Transform projectReality;
        public ImportMeterFile importMeterFile;

        public ImportOptions(Document doc, Bim360Browser browser, Func<string, Func<bool, Union2<Exception, Tuple<int, int, string>>>, Task<bool>> progress)
        {
            this.doc = doc;
            this.browser = browser;
            this.progress = progress;
            Text = "Import Points";
            Width = 400;
            Height = 340;
            cbUnits.Items.AddRange(new object[] { "Feet", "Inches", "Meters", "US Survey Feet" });
            cbUnits.SelectedIndex = 0;
            cbAlign.Items.AddRange(new object[] { "", "SDS2" });
            cbAlign.SelectedIndex = 0;
            var ok = new Button { Name = "OK", Text = "OK", Left = 150, Top = 290, DialogResult = DialogResult.OK };
            btnRead.Click += (s, e) => ReadFile(txtFile.Text);
            Controls.AddRange(new Control[] { txtFile, btnRead, lstPoints, cbUnits, cbAlign, nudRotation, txtRadius, chkPairs, chkBackup, chkMatch, lblSystem, ok });
            Height = 360;
            Load += (s, e) =>
            {
                lblSystem.Text = sSelect ?? "";
                if (fsDoc is SiteTransform system)
                    TakeSystem(system);
            };
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) TakeOptions(); };
        }

        /// <summary>Reads the point file and lists its points, all checked; lines that do not parse are skipped.</summary>
        public void ReadFile(string path)
        {
            filePoints = new List<BuildingControlPoint>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] v = line.Split(',');
                if (v.Length < 4)
                    continue;
                var xyz = new double[3];
                if (!Enumerable.Range(0, 3).All(k => double.TryParse(v[k + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[k])))
                    continue;
                List<string> number = LocationPointRev.ParsePointString(v[0].Trim());
                if (!double.TryParse(number[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double n))
                    continue;
                filePoints.Add(new BuildingControlPoint { PointPrefix = number[0], PointNumber = n, Location = new XYZ(xyz[0], xyz[1], xyz[2]), PointDesc = v.Length > 4 ? v[4].Trim() : "" });
            }
            lstPoints.Items.Clear();
            foreach (BuildingControlPoint p in filePoints)
                lstPoints.Items.Add(p.PointString + " " + p.PointDesc, true);
        }

        /// <summary>The chosen coordinate system's placement, which the automated import undoes.</summary>
        private void TakeSystem(SiteTransform system) => matrix3d = importMeterFile = new ImportMeterFile { render = system.Matrix };

        /// <summary>A file point in feet; under SDS2 alignment its markers keep the elevation -1 or -2 CmdImportPts looks for.</summary>
        private XYZ FeetOf(XYZ p)
        {
            XYZ feet = Holder181.ConvertUnits(p, existingOption, 1);
            return align == "SDS2" && (p.Z == -1.0 || p.Z == -2.0) ? new XYZ(feet.X, feet.Y, p.Z) : feet;
        }

        /// <summary>The checked points and the options chosen.</summary>
        public void TakeOptions()
        {
            selected4Pts = lstPoints.CheckedIndices.Cast<int>().Select(i => filePoints[i]).ToList();
            existingOption = cbUnits.SelectedIndex + 1;
            align = (string)cbAlign.SelectedItem;
            UsedList = selected4Pts.Select(p => new BuildingControlPoint { PointPrefix = p.PointPrefix, PointNumber = p.PointNumber, PointDesc = p.PointDesc,
                Location = FeetOf(p.Location) }).ToList();
            rotation = (int)nudRotation.Value;
            double.TryParse(txtRadius.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out searchRadius);
            bPairs = chkPairs.Checked;
            checkBackup = chkBackup.Checked;
            bMatch = chkMatch.Checked;
            existingClPtsRev = LocationPointRev.GetBlocks(doc, true, false).Select(e =>
            {
                var lp = new LocationPointRev();
                lp.CreateLocationPointFromBlk(e, doc, true);
                return lp;
            }).ToList();
        }
    }

    /// <summary>
    /// The placement (matrix) of the coordinate system the points were surveyed in. The matrix is kept
    /// boxed, so the dialog's fields load where the WPF matrix type does not (Mono).
    /// </summary>
    public class ImportMeterFile
    {
        private object matrix;
        public Matrix3D render { get => (Matrix3D)matrix; set => matrix = value; }
        public Matrix3D Matrix => render;
    }
}
