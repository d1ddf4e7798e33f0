extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Hangers;
using Xunit;

namespace Program.Tests.Acad
{
    public class PlacementTests
    {
        [Fact]
        public void LicenceChecksRefuse()
        {
            AcadRun.OnUiThread(() =>
            {
                AcadRun.NewDocument();
                var host = new AppHost();
                Assert.False(host.IsFullyLicensed());
                Assert.False(host.IsPreLicensed());
                Assert.Equal("Unlicensed", host.ClicLicensingHandler().ToString());
                var session = new acad::App.Markers.SessionState();
                Assert.False(session.HasKey);
                Assert.Null(session.Key);
            });
        }

        /// <summary>GTPS_AddPt's work behind its licence check: AddManualPts with scripted dialog and picks.</summary>
        [Fact]
        public void AddManualPtsPlacesNumberedPointsWithOffsetCopies()
        {
            var rows = new List<string>();
            int pipeCount = 0;
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                new BlockDataReader(doc).SaveOffsetFloors(new List<string> { "Level 2=3000" });
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[]
                {
                    "> comboBox1=PIPE", "> textBox1=5", "> comboBox2=P-PIPE", "> textBox2=1", "> checkBox1=true", "> click button1",
                    "> listBox1=Level 2", "> click buttonOK",
                    "10,20,0", "U", "30,40,0", ""
                });
                acad::Stubs.AutoCAD.HostScript.Pending.Clear();
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, s => { });
                new acad::BraneVo.GTPSCommands().AddManualPts(false);
                global::Stubs.Hosts.DialogDriver.Detach();
                var output = new System.IO.StringWriter();
                acad::Stubs.Hosts.AcadHost.ListEntities(doc, output);
                rows = output.ToString().Split('\n').Where(l => l.Contains("INSERT")).ToList();
                pipeCount = new BlockDataReader(doc).ReadIntValues()[BlockDataReader.PipeCountKey];
                // A typed reply in the pick loop undoes the last marker group at once and steps the number back.
                Assert.Empty(acad::Stubs.AutoCAD.HostScript.Pending);
            });
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, r => r.Contains("at (30,40,0)") && r.Contains("POINTNUMBER=5 ") && r.Contains("layer=LocationPoint"));
            Assert.Contains(rows, r => r.Contains("at (30,40,3000)") && r.Contains("POINTNUMBER=5.0 ") && r.Contains("SYSTEM=Level 2"));
            // The stored counter is kept one whole number above the last running number.
            Assert.Equal(6, pipeCount);
        }

        [Fact]
        public void CancelledPlacementDialogPlacesNothingAndRestoresTheUcs()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var ucs = acad::Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(new acad::Autodesk.AutoCAD.Geometry.Vector3d(5, 5, 0));
                doc.Editor.CurrentUserCoordinateSystem = ucs;
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[] { "> click button2", "10,20,0" });
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, s => { });
                new acad::BraneVo.GTPSCommands().AddManualPts(false);
                global::Stubs.Hosts.DialogDriver.Detach();
                Assert.Equal(ucs, doc.Editor.CurrentUserCoordinateSystem);
                // Nothing was placed: selecting everything finds nothing.
                Assert.Equal(acad::Autodesk.AutoCAD.EditorInput.PromptStatus.Error, doc.Editor.SelectAll().Status);
                Assert.Single(acad::Stubs.AutoCAD.HostScript.Lines);
            });
        }
    }
}
