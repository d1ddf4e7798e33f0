using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;
using JalreTec;
using Support;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// The point comparison dialog: lists the model's control points (number, description and their
    /// model position) beside the cloud browser it compares them with.
    /// </summary>
    public class PointComparisonSettings : Form
    {
        public Label lbl_FileLocation = new Label { Name = "lbl_FileLocation", Left = 10, Top = 10, Width = 460 };
        public ListView lvPoints = new ListView { Name = "lvPoints", Left = 10, Top = 35, Width = 460, Height = 220, View = System.Windows.Forms.View.Details };
        public FamilySymbol sampleFamilyType;
        public SecuritySettings ModuleSecurity;
        public int comparisonMode;
        public UIApplication curApp;
        public Document curDoc;
        public Units projectUnits;
        public List<BuildingControlPoint> pointList = new List<BuildingControlPoint>();
        public SiteTransform myProjPos;
        private readonly Bim360Browser browser;

        public PointComparisonSettings(Bim360Browser connector)
        {
            browser = connector;
            Text = "Compare Points";
            Width = 500;
            Height = 320;
            foreach (string c in new[] { "Number", "Description", "X", "Y", "Z" })
                lvPoints.Columns.Add(c, 90);
            var close = new Button { Name = "Close", Text = "Close", Left = 200, Top = 260, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lbl_FileLocation, lvPoints, close });
            Load += (s, e) =>
            {
                foreach (BuildingControlPoint p in pointList)
                {
                    XYZ at = p.Location;
                    lvPoints.Items.Add(new ListViewItem(new[] { p.PointString, p.PointDesc, UnitConversion.FormatLength(curDoc, at.X), UnitConversion.FormatLength(curDoc, at.Y), UnitConversion.FormatLength(curDoc, at.Z) }));
                }
            };
        }
    }
}
