extern alias acad;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.Colors;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Autodesk.AutoCAD.Runtime;
using acad::DRADATOR.Model;
using acad::Hangers;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.Acad.Marking
{
    /// <summary>GTPS_ImportPts's and GTPS_ComparePts's work behind their licence check: markers placed for imported points,
    /// the import's settings, and the comparison with the drawing's points.</summary>
    public class ImportPtsTests
    {
        [Fact]
        public void ImportedPointsArePlacedAndComparedWithTheDrawings()
        {
            string file = Path.Combine(Path.GetTempPath(), "compare-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(file, new[] { "CP3,2000.25,1000.5,10,Grid", "CP4,0,0,0,New" });
            var rows = new List<string>();
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                BlockInserter.CreateSketchBlock(doc, "IMPORT", Color.FromColorIndex(ColorMethod.ByAci, 3));
                Point3d at = new Point3d(1, 2, 0), cpAt = new Point3d(1000, 2000, 10);
                Scale3d scale = new Scale3d(1);
                Assert.Equal(ErrorStatus.OK, PointImportExport.ImportAcadBlockViaPointRecord("", "LocationPoint", ref at, ref scale, "IMPORT", "12", "PIPE", "Valve", 0.25, "", 90, ""));
                Assert.Equal(ErrorStatus.OK, PointImporter.ImportBuildingCPViaLDDecoratorAndOldStyleLocationPoints("", "BuildingControlPoint", ref cpAt, ref scale, "IMPORT", "CP3", "2000", "1000", "10", "GRID", 0.5, 0));
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var lt = (LayerTable)t.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
                    Assert.Equal(3, ((LayerTableRecord)t.GetObject(lt["IMPORT"], OpenMode.ForRead)).Color.ColorIndex);
                    var lp = (BlockReference)t.GetObject(SelectionProvider.SelectLocationPoints(doc).GetObjectIds().First(), OpenMode.ForRead);
                    Assert.Equal(Math.PI / 2, lp.Rotation, 9);
                    Assert.Equal(0.25, ((AttributeReference)t.GetObject(lp.AttributeCollection.Cast<ObjectId>().First(), OpenMode.ForRead)).Height);
                    t.Commit();
                }
                var existing = new BuildingControlPoint();
                Assert.True(existing.CreateBuildingControlPointFromBlk(BuildingControlPoint.GetBlocks(doc).GetObjectIds().Single(), doc, false));

                var form = new ComparisonOptions(null) { existingPoints = new List<BuildingControlPoint> { existing } };
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[] { "> textBoxFile=" + file, "> click buttonCompare", "> close" });
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, s => { });
                form.ShowDialog();
                global::Stubs.Hosts.DialogDriver.Detach();
                var grid = (DataGridView)form.Controls.Find("dataGridView1", true).Single();
                rows = grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToList();

                var data = new BlockDataReader(doc);
                AppUtils.SetAttributeValue(data.InfoRecord, BlockDataReader.NORTHINGKEY, 6);
                data.Save();
                data.WriteValue(BlockDataReader.ManualFolderKey, new TypedValue(1, "/data/points"));
                var read = new BlockDataReader(doc);
                read.LoadManualFolder();
                Assert.Equal(6, read.Get3DInfo()[BlockDataReader.NORTHINGKEY]);
                Assert.Equal("/data/points", read.ManualFolder);
            });
            Assert.Equal(new[] { "CP3|Grid|0.5|0.25|0", "CP4|New|not found||" }, rows);
        }
    }
}
