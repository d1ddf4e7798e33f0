extern alias acad;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Autodesk.AutoCAD.Runtime;
using acad::DRADATOR.Model;
using acad::Hangers;
using Program.Tests.Acad;
using SharedUtils;
using Xunit;

namespace Program.Tests.Acad.Marking
{
    /// <summary>GTPS_ImportCtrlPts's work behind its licence check: the import dialog, the placed control points and the settings kept.</summary>
    public class ControlPointTests
    {
        [Fact]
        public void ImportDialogSplitsTheFilesPointsIntoControlAndLocationPoints()
        {
            string folder = Path.GetTempPath(), name = "ctrlpts-" + Guid.NewGuid().ToString("N") + ".csv";
            File.WriteAllLines(Path.Combine(folder, name), new[] { "Number,Northing,Easting,Elevation,Description", "CP1,2000,1000,10,\"Gridline A, 1\"", "CP2,2000,1100,10,B1", "7,2050,1050,12,Slab,STORM" });
            var form = (ImportDialogModel)null;
            AcadRun.OnUiThread(() =>
            {
                // The dialog reads the file through the runner it is given; here one that runs the step to the end.
                form = new ImportDialogModel(null, (title, step) =>
                {
                    while (step(false).Match(e => true, s => s.Item1 >= s.Item2) == false) { }
                    return Task.FromResult(false);
                });
                form.FolderList.AddRange(new[] { "", folder });
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[]
                {
                    "> comboBoxFolder=" + folder, "> textBoxFile=" + name, "> click buttonLoad", "> dataGridView1[0,0]=true", "> dataGridView1[1,0]=true",
                    "> textBoxLevel=Level 2", "> comboBoxUnits=Feet", "> click buttonOK"
                });
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, s => { });
                Assert.Equal(System.Windows.Forms.DialogResult.OK, form.ShowDialog());
                global::Stubs.Hosts.DialogDriver.Detach();
            });
            Assert.Equal(new[] { "CP1", "CP2" }, form.CtrlPts.Select(p => p.PointString));
            Assert.Equal(new Point3d(1000, 2000, 10), form.CtrlPts[0].Location);
            Assert.Equal("Gridline A, 1", form.CtrlPts[0].PointDesc);
            Assert.Equal(7, form.LocPts.Single().PointNumber);
            Assert.Equal("STORM", form.LocPts.Single().UtilityCode);
            Assert.Equal(3, form.importPoints.Count);
            Assert.Equal("Level 2", form.XStrIn);
            Assert.Equal(1, form.selectedUnit);
        }

        [Fact]
        public void ControlPointsArePlacedOnTheirLevelAndSettingsKept()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                BlockInserter.InsertLevel(doc, "Level 2", doc.Database.CurrentSpaceId);
                Point3d at = new Point3d(5, 3, 0);
                Scale3d scale = new Scale3d(1);
                Assert.Equal(ErrorStatus.OK, acad::acADAuto_.GTAutoCAD.WriteControlPointBlkArrayFromLayoutLayer("", "BuildingControlPoint", ref at, ref scale,
                    "Level 2", "CP1", "2000", "1000", "10", Util.RemoveParens("(Gridline A1)"), "", ""));
                var cp = new BuildingControlPoint();
                Assert.True(cp.CreateBuildingControlPointFromBlk(BuildingControlPoint.GetBlocks(doc).GetObjectIds().Single(), doc, true));
                Assert.Equal("CP1", cp.PointString);
                Assert.Equal("Gridline A1", cp.PointDesc);
                Assert.Equal("Level 2", cp.Layer);

                var registry = new BlockDataReader(doc);
                registry.RegistryAtt[BlockDataReader.ExtentsOffsetKey] = 4;
                registry.RegistrySettings[BlockDataReader.BldgDesignatorKey] = "Level 2";
                registry.RegistrySettingsDbl[BlockDataReader.ImportToleranceKey] = 6.5;
                registry.SaveRegistryAtt();
                registry.SaveRegistrySettings();
                registry.SaveRegistrySettingsDbl();
                var read = new BlockDataReader(doc);
                Assert.Equal(4.0, read.GetRegistryAttDbl()[BlockDataReader.ExtentsOffsetKey]);
                Assert.Equal("Level 2", read.GetRegistrySettings()[BlockDataReader.BldgDesignatorKey]);
                Assert.Equal(6.5, read.GetRegistrySettingsDbl()[BlockDataReader.ImportToleranceKey]);
            });
            string report = Path.Combine(Path.GetTempPath(), "deviation-" + Guid.NewGuid().ToString("N") + ".xls");
            Assert.Equal(report, new acad::DRADATOR.ExcelFile.ExcelPopulator().CreateExcelFileFromList(report, new List<List<string>> { new List<string> { "Orig Pt #", "New Pt #" }, new List<string> { "CP1", "CP9" } }));
            Assert.Equal(new[] { "Orig Pt #\tNew Pt #", "CP1\tCP9" }, File.ReadAllLines(report));
            Assert.Null(new acad::DRADATOR.ExcelFile.ExcelPopulator().CreateExcelFileFromList(Path.Combine(report, "x", "y.xls"), new List<List<string>>()));
        }
    }
}
