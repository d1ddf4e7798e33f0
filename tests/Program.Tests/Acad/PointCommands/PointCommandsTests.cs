extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Hangers;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.Acad.PointCommands
{
    public class PointCommandsTests
    {
        /// <summary>GTPS_AddSelectionPts behind its check: the snap points it marks on the selected objects.</summary>
        [Fact]
        public void SelectionPointsAreTheChosenSnapPoints()
        {
            Document doc = AcadRun.NewDocument();
            ObjectId line = AcadRun.Add(doc, new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 4)));
            ObjectId circle = AcadRun.Add(doc, new Circle(new Point3d(5, 5, 1), Vector3d.ZAxis, 2));
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 4) }, BlockInserter.GrabPoints(doc, "End", line));
            Assert.Equal(new[] { new Point3d(5, 0, 2) }, BlockInserter.GrabPoints(doc, "Mid", line));
            Assert.Equal(3, BlockInserter.GrabPoints(doc, "Grips", line).Count);
            Assert.Equal(new[] { new Point3d(5, 5, 1) }, BlockInserter.GrabPoints(doc, "Center", circle));
            Assert.Contains(new Point3d(5, 7, 1), BlockInserter.GrabPoints(doc, "Quad", circle));
            // A kind the object has no snap of gives nothing (the command then explodes the object).
            Assert.Empty(BlockInserter.GrabPoints(doc, "Center", line));

            // A custom layer moves only the marker placed at that point.
            Point3d at = new Point3d(1, 2, 3);
            var s = new Scale3d(1);
            Assert.Equal(acad::Autodesk.AutoCAD.Runtime.ErrorStatus.OK, LocationPointInserter.InsertLocationPoint("", "LocationPoint", ref at, ref s, "LocationPoint", "7", "", "", "", "", "", ""));
            Point3d other = new Point3d(9, 9, 0);
            LocationPointInserter.InsertLocationPoint("", "LocationPoint", ref other, ref s, "LocationPoint", "8", "", "", "", "", "", "");
            BlockInserter.ApplyLayer(doc, at, "MY-MARKS");
            using (Transaction t = doc.TransactionManager.StartTransaction())
            {
                var layers = ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => t.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Select(b => b.Position + ":" + b.Layer).ToList();
                Assert.Equal(new[] { at + ":MY-MARKS", other + ":LocationPoint" }, layers);
            }
        }

        /// <summary>GTPS_NestedCurvePts behind its check: a drawing without units asks for them; a cancel leaves them undefined (the command stops).</summary>
        [Fact]
        public void UnitsAreAskedForWhenTheDrawingHasNone()
        {
            AcadRun.OnUiThread(() =>
            {
                AcadRun.NewDocument();
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[] { "Meters", "*Cancel*" });
                Assert.Equal(UnitsValue.Meters, BlockInserter.GetDefaultUnits());
                Assert.Equal(UnitsValue.Undefined, BlockInserter.GetDefaultUnits());
            });
        }

        private static void PlacePoints(Document doc, params Point3d[] at)
        {
            var s = new Scale3d(1);
            for (int i = 0; i < at.Length; i++)
            {
                Point3d p = at[i];
                LocationPointInserter.InsertLocationPoint("", "LocationPoint", ref p, ref s, "LocationPoint", (i + 1).ToString(), "d" + i, "PIPE", "", "", "", "");
            }
        }

        private static List<string> Numbers(Document doc)
        {
            var pd = new ProjectData(doc);
            pd.SetEntPoints(pd.GetEntPoints());
            return pd.LocationPoints.OrderBy(p => p.Easting).Select(p => p.PointString).ToList();
        }

        /// <summary>GTPS_NumberPts2 behind its check: the preset string and the dialog's choices renumber the points from the corner.</summary>
        [Fact]
        public void NumberingRenumbersFromTheChosenCorner()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                PlacePoints(doc, new Point3d(0, 0, 0), new Point3d(10, 10, 0), new Point3d(5, 5, 0));
                var store = new BlockDataReader(doc);
                store.IntValues[BlockDataReader.NumberStartKey] = 20;
                store.SaveIntValues();
                var dlg = new NumberingDialog(doc);
                Assert.False(dlg.SetPresetOptions(new[] { "2", "010000", "4", "2" }));
                Assert.True(dlg.SetPresetOptions(new[] { "2", "010000", "4", "1" }));
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[] { "> click buttonOK" });
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, x => { });
                Assert.Equal(System.Windows.Forms.DialogResult.OK, dlg.ShowDialog());
                global::Stubs.Hosts.DialogDriver.Detach();
                new PointEntry(dlg.mWorkingVariables, dlg._dInfo_) { isSelected = dlg.IsSelected }.NumbPointsHDandEP();
                Assert.Equal(new[] { "22", "21", "20" }, Numbers(doc));
            });
        }

        /// <summary>GTPS_Export behind its check: the drawing's points go to &lt;folder&gt;/&lt;job&gt;.csv; an unwritable folder is refused.</summary>
        [Fact]
        public void ExportWritesThePointFile()
        {
            Document doc = AcadRun.NewDocument();
            PlacePoints(doc, new Point3d(1.5, 2, 3));
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "acad-export-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            var pd = new ProjectData(doc) { SystemCode = dir, NoteText = "Job" };
            pd.SetEntPoints(pd.GetEntPoints());
            Assert.True(pd.RunExportProcess());
            Assert.Equal(new[] { "1,2,1.5,3,d0" }, System.IO.File.ReadAllLines(System.IO.Path.Combine(dir, "Job.csv")));
            pd.SystemCode = System.IO.Path.Combine(dir, "missing");
            Assert.False(pd.RunExportProcess());

            // The job image: drawn from the exported points; an unwritable place gives the error.
            AcadRun.OnUiThread(() =>
            {
                var ctx = new ExportContext { dlg = new ExportDialog(doc) { pVariables = pd } };
                ctx.createJobThumbnailImageFn = ctx.CreateJobThumbnailImage;
                var png = new System.IO.FileInfo(System.IO.Path.Combine(dir, "Job.png"));
                Assert.Equal(png.FullName, ctx.ResolveImageFile("Job", new global::SharedUtils.Maybe<System.IO.FileInfo>(), png)
                    .Match(m => m.Match(f => f.FullName, () => ""), e => e.Message));
                Assert.True(png.Exists && png.Length > 0);
                Assert.True(ctx.ResolveThumbnailFile("Job", global::SharedUtils.Maybe<System.IO.FileInfo>.From(new System.IO.FileInfo(pd.SystemCode + "/t.png")), png)
                    .Match(m => false, e => true));
            });
        }
    }
}
