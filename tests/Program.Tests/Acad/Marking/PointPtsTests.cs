extern alias acad;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Autodesk.AutoCAD.Runtime;
using acad::Hangers;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.Acad.Marking
{
    /// <summary>GTPS_PointPts's work behind its licence check: its store entries and the markers it places on drawing points.</summary>
    public class PointPtsTests
    {
        [Fact]
        public void NumbersAreWrittenAtOnceChoicesWhenSaved()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var data = new BlockDataReader(doc);
                data.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.PlumbingPtsHandle, 12);
                data.LayerBlock.StoreAttributeValue(BlockDataReader.PlumbingLayerKey, "Valve");
                data.BlockListBlock.StoreAttributeList(BlockDataReader.PlumbingBlocksKey, new List<string> { "Valve", "", "Valve", "Tee" });
                data.ModifyXdata(BlockDataReader.PlumbingPtLayerKey, new TypedValue(18, "P-POINTS"));
                data.SettingsBlock.StoreAttributeDouble(BlockDataReader.LocPtScaleKey, 2.0);
                var read = new BlockDataReader(doc);
                Assert.Equal(12, read.GetNextNumberByLayer()[BlockDataReader.PlumbingPtsHandle]);
                Assert.True(read.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.PlumbingPtsHandle));
                Assert.Empty(read.GetPtsLayersByLayer());
                Assert.Empty(read.GetListValues());

                data.DisplayLayerSelectionChanged();
                data.DisplayPtsLayersSelectionChanged();
                data.SaveListValues();
                data.CheckforUnusedBlockRefs();
                read.SetPlumbCPtLayerDisplayLimit();
                Assert.Equal("Valve", read.GetPtsLayersByLayer()[BlockDataReader.PlumbingLayerKey]);
                Assert.Equal(new[] { "Valve", "Tee" }, read.PlumbingBlocks);
                Assert.Equal("P-POINTS", read.ReadValue(BlockDataReader.PlumbingPtLayerKey, System.TypeCode.String).Value);
                Assert.Equal(2.0, read.GetListValues()[BlockDataReader.LocPtScaleKey]);
            });
        }

        [Fact]
        public void MarkerIsPlacedOnThePointAndPointsAreFilteredByApp()
        {
            string rows = "";
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                ObjectId tagged, plain;
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var rat = (RegAppTable)t.GetObject(doc.Database.RegAppTableId, OpenMode.ForWrite);
                    foreach (string app in new[] { "ACAD", "SURVEY" })
                        if (!rat.Has(app)) rat.Add(new RegAppTableRecord { Name = app });
                    var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite);
                    tagged = space.AppendEntity(new DBPoint(new Point3d(5, 6, 7)) { XData = new ResultBuffer(new TypedValue(1001, "SURVEY"), new TypedValue(1000, "x")) });
                    plain = space.AppendEntity(new DBPoint(new Point3d(1, 1, 0)));
                    t.Commit();
                }
                Assert.Equal(new[] { "SURVEY" }, BlockInserter.GetRegisteredApps(true).Where(a => a == "SURVEY" || a == "ACAD"));
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    Assert.Equal(1, BlockInserter.FindRegisteredApp((Entity)t.GetObject(tagged, OpenMode.ForRead), new List<string> { "OTHER", "SURVEY" }));
                    Assert.Equal(-1, BlockInserter.FindRegisteredApp((Entity)t.GetObject(plain, OpenMode.ForRead), new List<string> { "SURVEY" }));
                    t.Commit();
                }
                Point3d at = new Point3d(5, 6, 7);
                Scale3d scale = new Scale3d(2);
                Assert.Equal(ErrorStatus.OK, Constants.PlaceBlock("", "LocationPoint", ref at, ref scale, "M-POINTS", "P7.2", 0.5, "Level 2", "M-TEXT", "", "", tagged.Handle.ToString()));
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var br = (BlockReference)t.GetObject(SelectionProvider.SelectLocationPoints(doc).GetObjectIds().Single(), OpenMode.ForRead);
                    var att = (AttributeReference)t.GetObject(br.AttributeCollection.Cast<ObjectId>().First(), OpenMode.ForRead);
                    Assert.Equal(0.5, att.Height);
                    Assert.Equal("M-TEXT", att.Layer);
                    t.Commit();
                }
                var output = new StringWriter();
                acad::Stubs.Hosts.AcadHost.ListEntities(doc, output);
                rows = output.ToString();
            });
            Assert.Contains("layer=M-POINTS", rows);
            Assert.Contains("POINTNUMBER=P7.2 ", rows);
            Assert.Contains("DESCRIPTION=Level 2 ", rows);
        }
    }
}
