using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using Support;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// The export setup: file name and folder, the coordinate system (a project location, or
    /// "Relative(Project Internal)"), the point types, units and the follow-up windows. OK writes the
    /// choices into exportPts and the form's fields.
    /// </summary>
    public class FrmExportSetup : Form
    {
        public const string InternalName = "Relative(Project Internal)";
        public TextBox txtName = new TextBox { Name = "txtName", Left = 120, Top = 10, Width = 250 };
        public TextBox txtFolder = new TextBox { Name = "txtFolder", Left = 120, Top = 40, Width = 250 };
        public ComboBox cbLocation = new ComboBox { Name = "cbLocation", Left = 120, Top = 70, Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBox cbUnits = new ComboBox { Name = "cbUnits", Left = 120, Top = 100, Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
        public CheckedListBox clbTypes = new CheckedListBox { Name = "clbTypes", Left = 10, Top = 130, Width = 180, Height = 120, CheckOnClick = true };
        public CheckBox chkControl = new CheckBox { Name = "chkControl", Text = "Control points", Left = 200, Top = 130, Width = 170 };
        public CheckBox chkSelected = new CheckBox { Name = "chkSelected", Text = "Selected points only", Left = 200, Top = 155, Width = 170 };
        public CheckBox chkDuplicates = new CheckBox { Name = "chkDuplicates", Text = "Check duplicates", Left = 200, Top = 180, Width = 170 };
        public CheckBox chkHXML = new CheckBox { Name = "chkHXML", Text = "Show points", Left = 200, Top = 205, Width = 170 };
        public CheckBox chkHp600 = new CheckBox { Name = "chkHp600", Text = "HP600 XML", Left = 200, Top = 230, Width = 170 };
        public CheckBox chkHilti = new CheckBox { Name = "chkHilti", Text = "Hilti job", Left = 200, Top = 255, Width = 170 };

        public PointExporter exportPts;
        public string fileLocation = "";
        public string locationName = "";
        public object location;
        public ExportPointFilters cpFilters;
        public bool useSurveyPoint, useProjectPoint, useProjNorth, swSurvPt;
        public bool selectRelSharedOption, selectRelInternalOption, selectRelGridOption;
        public bool dupPntSPPP, relToProjInt, outputHiltiJob, xmlToHp600Folder, outputHXML;

        public FrmExportSetup(Document doc)
        {
            exportPts = new PointExporter(doc);
            Text = "Export Points";
            Width = 400;
            Height = 330;
            Controls.Add(new Label { Text = "File name", Left = 10, Top = 13 });
            Controls.Add(new Label { Text = "Folder", Left = 10, Top = 43 });
            Controls.Add(new Label { Text = "Coordinates", Left = 10, Top = 73 });
            Controls.Add(new Label { Text = "Units", Left = 10, Top = 103 });
            cbUnits.Items.AddRange(new object[] { "Feet", "Inches", "Meters", "US Survey Feet" });
            var ok = new Button { Name = "OK", Text = "OK", Left = 10, Top = 260, DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { txtName, txtFolder, cbLocation, cbUnits, clbTypes, chkControl, chkSelected, chkDuplicates, chkHXML, chkHp600, chkHilti, ok });
            Load += (s, e) =>
            {
                txtName.Text = exportPts.fileName;
                txtFolder.Text = exportPts.fileLocation;
                cbLocation.Items.Add(InternalName);
                cbLocation.Items.AddRange(doc.ProjectLocations.Select(l => (object)l.Name).ToArray());
                cbLocation.SelectedItem = selectRelInternalOption || string.IsNullOrEmpty(locationName) ? InternalName : locationName;
                cbUnits.SelectedIndex = exportPts.pntType - 1;
                foreach (string type in exportPts.CPList.GetVisibilityFilters())
                    clbTypes.Items.Add(type, true);
            };
            FormClosing += (s, e) =>
            {
                if (DialogResult != DialogResult.OK)
                    return;
                exportPts.fileName = txtName.Text.Trim();
                exportPts.fileLocation = fileLocation = txtFolder.Text.Trim();
                exportPts.pntType = cbUnits.SelectedIndex + 1;
                exportPts.incControl = chkControl.Checked;
                exportPts.limitToSelected = chkSelected.Checked;
                dupPntSPPP = chkDuplicates.Checked;
                outputHXML = chkHXML.Checked;
                xmlToHp600Folder = chkHp600.Checked;
                outputHiltiJob = chkHilti.Checked;
                locationName = (string)cbLocation.SelectedItem ?? InternalName;
                relToProjInt = locationName == InternalName;
                ProjectLocation chosen = doc.ProjectLocations.FirstOrDefault(l => l.Name == locationName);
                location = chosen != null ? new SiteTransform(chosen) : (object)Transform.Identity;
                var types = clbTypes.CheckedItems.Cast<string>().ToList();
                cpFilters = new ExportPointFilters
                {
                    selectedPntFilter = types.Count == clbTypes.Items.Count ? new List<LocationPointRev>() : exportPts.CPList.Where(p => types.Contains(p.Type)).ToList()
                };
            };
        }
    }

    /// <summary>The points of the chosen types; empty when every type is chosen.</summary>
    public class ExportPointFilters
    {
        public List<LocationPointRev> selectedPntFilter = new List<LocationPointRev>();
    }
}
