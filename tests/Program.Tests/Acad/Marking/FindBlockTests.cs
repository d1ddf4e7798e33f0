extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.EditorInput;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Hangers;
using Program.Tests.Acad;
using Xunit;
using HangerSettings = acad::HangerTablesLib.HangerSettings;

namespace Program.Tests.Acad.Marking
{
    /// <summary>GTPS_FindBlock's work behind its licence check: its settings in the drawing and the marks it computes.</summary>
    public class FindBlockTests
    {
        [Fact]
        public void SettingsAreWrittenPerSectionAndReadBack()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var data = new BlockDataReader(doc);
                HangerSettings.SetInt(data.PtNumberSettingKey, BlockDataReader.PipePtNumberKey, 42);
                HangerSettings.SetString(data.SystemNameSettingKey, BlockDataReader.PipeSystemNameKey, "Chilled Water");
                HangerSettings.StringListSetting(data.HangerSettingsKey, BlockDataReader.PipeSystemsSettingKey, new List<string> { "Chilled Water", "Steam" });
                HangerSettings.StringListSetting(data.SizeSettingsKey, BlockDataReader.NoneSizesSettingKey, new List<string> { "2\"" });
                HangerExtensions.AddDoubleSetting(data.MatchPropSettingKey, BlockDataReader.MPDSFKey, 2.5);
                data.SavePointNumbers();
                data.SaveLists();
                data.SaveMatchProperties();
                // A section that is not saved stays out of the drawing.
                var read = new BlockDataReader(doc);
                read.LoadSystemNames();
                Assert.Empty(read.GetSystems());
                data.SaveSystemNames();

                read = new BlockDataReader(doc);
                Assert.Equal(42, read.GetMEPSelections()[BlockDataReader.PipePtNumberKey]);
                Assert.False(read.GetMEPSelections().ContainsKey(BlockDataReader.DuctPtNumberKey));
                read.LoadSystemNames();
                read.LoadSystemLists();
                read.LoadSizeLists();
                Assert.Equal("Chilled Water", read.GetSystems()[BlockDataReader.PipeSystemNameKey]);
                Assert.Equal(new[] { "Chilled Water", "Steam" }, read.PipeSystems);
                Assert.Equal(new[] { "2\"" }, read.NoneSizes);
                Assert.Empty(read.DuctSystems);
                Assert.Equal(2.5, read.GetScales()[BlockDataReader.MPDSFKey]);
                // The section was taken when saved: saving it again leaves the stored number.
                data.SavePointNumbers();
                Assert.Equal(42, new BlockDataReader(doc).GetMEPSelections()[BlockDataReader.PipePtNumberKey]);
            });
        }

        [Fact]
        public void MarksComeFromTheBlockAsPlacedAndOnlyAttributedBlocksAreFound()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                ObjectId duct;
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite);
                    var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite);
                    var def = new BlockTableRecord { Name = "Duct" };
                    bt.Add(def);
                    def.AppendEntity(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)));
                    def.AppendEntity(new Line(new Point3d(0, 0, 4), new Point3d(0, 6, 4)));
                    def.AppendEntity(new AttributeDefinition { Tag = "SIZE" });
                    var br = new BlockReference(new Point3d(100, 50, 10), def.ObjectId);
                    duct = space.AppendEntity(br);
                    br.AttributeCollection.AppendAttribute(new AttributeReference { Tag = "SIZE", TextString = "12x8" });
                    space.AppendEntity(new BlockReference(new Point3d(0, 0, 0), def.ObjectId)); // no attributes
                    t.Commit();
                }
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var br = (BlockReference)t.GetObject(duct, OpenMode.ForRead);
                    var marks = new List<Point3d> { new Point3d(100, 56, 14) };
                    BlockInserter.CalcMarkPts(br, doc, ref marks);
                    // Top points: the upper line's ends, placed by the reference; a point already listed is not added again.
                    Assert.Equal(new[] { new Point3d(100, 56, 14), new Point3d(100, 50, 14) }, marks);
                    Assert.Equal(new Point3d(100, 50, 10), br.GeometricExtents.MinPoint);
                    Assert.Equal(new Point3d(110, 56, 14), br.GeometricExtents.MaxPoint);
                    Assert.Equal(new[] { 10.0, 14.0 }, new List<Point3d> { marks[0], new Point3d(0, 0, 10) }.SortByElevations().Select(p => p.Z));
                    t.Commit();
                }
                string[] delimiters = null;
                TypedValue[] filter = BlockInserter.SelectionFilterDictionary(new[] { new TypedValue((int)DxfCode.Start, "INSERT"), new TypedValue((int)DxfCode.BlockName, "Duct") }, ref delimiters, false);
                Assert.Equal(new[] { duct }, doc.Editor.SelectAll(new SelectionFilter(filter)).Value.GetObjectIds());
                Assert.Equal(new[] { duct }, SelectionProvider.SelectLocationPoints(doc).GetObjectIds());
                Assert.Empty(delimiters);
            });
        }
    }
}
