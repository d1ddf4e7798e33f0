extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Hangers;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.AcadA
{
    public class AcadATests
    {
        private static ObjectId Add(Document doc, Entity e)
        {
            using (Transaction t = doc.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(e);
                t.Commit();
                return e.ObjectId;
            }
        }

        /// <summary>GTPS_AddSelectionPts behind its check: the snap points it marks on the selected objects.</summary>
        [Fact]
        public void SelectionPointsAreTheChosenSnapPoints()
        {
            Document doc = AcadRun.NewDocument();
            ObjectId line = Add(doc, new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 4)));
            ObjectId circle = Add(doc, new Circle(new Point3d(5, 5, 1), Vector3d.ZAxis, 2));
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
            Assert.Equal(acad::Autodesk.AutoCAD.Runtime.ErrorStatus.OK, SharedInstance278.InsertLocationPoint("", "LocationPoint", ref at, ref s, "LocationPoint", "7", "", "", "", "", "", ""));
            Point3d other = new Point3d(9, 9, 0);
            SharedInstance278.InsertLocationPoint("", "LocationPoint", ref other, ref s, "LocationPoint", "8", "", "", "", "", "", "");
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
    }
}
