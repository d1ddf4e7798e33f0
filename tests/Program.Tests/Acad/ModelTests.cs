extern alias acad;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::DRADATOR;
using acad::DRADATOR.DataAccess;
using acad::DRADATOR.Model;
using acad::Hangers;
using acad::valrelio_Core.FileUtils;
using Xunit;

namespace Program.Tests.Acad
{
    public class ModelTests
    {
        /// <summary>A block definition with the given attribute tags and one reference to it with the given texts.</summary>
        private static ObjectId PlaceBlock(Document doc, string name, string layer, Point3d at, params string[] tagText)
        {
            BlockInserter.EnsureLayer(doc, layer);
            using (Transaction t = doc.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = name };
                bt.Add(def);
                var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite);
                var br = new BlockReference(at, def.ObjectId);
                space.AppendEntity(br);
                br.Layer = layer;
                for (int i = 0; i < tagText.Length; i += 2)
                    br.AttributeCollection.AppendAttribute(new AttributeReference { Tag = tagText[i], TextString = tagText[i + 1] });
                t.Commit();
                return br.ObjectId;
            }
        }

        [Fact]
        public void LocationAndControlPointsReadFromBlockAttributes()
        {
            Document doc = AcadRun.NewDocument();
            ObjectId lpId = PlaceBlock(doc, "LocationPoint", "LocationPoint", new Point3d(10, 20, 3),
                "POINTNUMBER", "AB12.5", "SYSTEM", "PIPE", "DESCRIPTION", "Hanger 3/8\"", "POINTROLE", "Top");
            var lp = new LocationPoint();
            Assert.True(lp.CreateLocationPointFromBlk(lpId, doc, true));
            Assert.Equal("AB", lp.PointPrefix);
            Assert.Equal(12.5, lp.PointNumber);
            Assert.Equal(MEPsystem.PIPE, lp.MepSys);
            Assert.Equal("Hanger 3/8\"", lp.PointDesc);
            Assert.Equal(new Point3d(10, 20, 3), lp.Location);
            Assert.Equal("LocationPoint", lp.Layer);

            ObjectId cpId = PlaceBlock(doc, "BuildingControlPoint", "Control", new Point3d(1, 2, 0), "POINTNUMBER", "CP7", "DESCRIPTION", "Gridline A1");
            Assert.False(new LocationPoint().CreateLocationPointFromBlk(cpId, doc, true));
            var asLp = new LocationPoint();
            Assert.True(asLp.CreateLocationPointFromBlk(cpId, doc, false));
            Assert.Equal(MEPsystem.NONE, asLp.MepSys);
            var cp = new BuildingControlPoint();
            Assert.True(cp.CreateBuildingControlPointFromBlk(cpId, doc, true));
            Assert.Equal("CP", cp.PointPrefix);
            Assert.Equal(7, cp.PointNumber);
            Assert.Equal("Gridline A1", cp.PointDesc);

            // A block without a number attribute is no point.
            ObjectId other = PlaceBlock(doc, "Chair", "0", Point3d.Origin, "NAME", "x");
            Assert.False(new LocationPoint().CreateLocationPointFromBlk(other, doc, true));
        }

        [Fact]
        public void ProjectParameterFileSetsModeAndNameLists()
        {
            string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ModelTests).Assembly.CodeBase).LocalPath), "Data", "Acad", "ProjectParameters.xml");
            UPKDataStore.CurrentMode = DataStoreModes.Database;
            DXMLProjectParameters.ReadPPPXmlFile(file, true);
            Assert.Equal(DataStoreModes.Database, UPKDataStore.CurrentMode);
            DXMLProjectParameters.ReadPPPXmlFile(file, false);
            Assert.Equal(DataStoreModes.FlatFile, UPKDataStore.CurrentMode);
            Assert.Equal(new List<string> { "Supply Air", "Chilled Water" }, DXMLProjectParameters.ReadSystemNames(file));
            Assert.Null(DXMLProjectParameters.ReadMaterialNames(file));
            Assert.Null(DXMLProjectParameters.ReadSystemNames(file + ".missing"));
        }

        [Fact]
        public void BlockDataReaderValuesReadBackFromTheDrawing()
        {
            Document doc = AcadRun.NewDocument();
            var writer = new BlockDataReader(doc);
            writer.IntValues[BlockDataReader.PipeCountKey] = 6;
            writer.StringValues[BlockDataReader.PipeLayerKey] = "P-PIPE";
            writer.DoubleValues[BlockDataReader.SizeKey] = 2.5;
            writer.LayerLists[BlockDataReader.PipeLayersKey] = new List<string> { "P-PIPE", "P-SAN" };
            writer.SaveAllKeyValuePair();
            writer.WriteValue(BlockDataReader.PipeLocationKey, new TypedValue(1, "Level 2"));

            var reader = new BlockDataReader(doc);
            Assert.Equal(6, reader.ReadIntValues()[BlockDataReader.PipeCountKey]);
            Assert.Equal("P-PIPE", reader.ReadStringValues()[BlockDataReader.PipeLayerKey]);
            Assert.Equal(2.5, reader.ReadDoubleValues()[BlockDataReader.SizeKey]);
            reader.LoadPipeLayers();
            Assert.Equal(new List<string> { "P-PIPE", "P-SAN" }, reader.PipeLayers);
            Assert.Equal("Level 2", reader.ReadValue(BlockDataReader.PipeLocationKey, TypeCode.String).Value);
            // Nothing stored: an empty value of the asked type, as the placement command expects.
            Assert.Equal("", reader.ReadValue(BlockDataReader.DuctLocationKey, TypeCode.String).Value);
            Assert.False(reader.ReadIntValues().ContainsKey(BlockDataReader.DuctCountKey));
            // Another drawing has its own store.
            Assert.Empty(new BlockDataReader(AcadRun.NewDocument()).ReadIntValues());
        }
    }
}

namespace Program.Tests.Acad
{
    public class ControlPointInsertTests
    {
        /// <summary>GTPS_BldgPts's insert behind its check: the block it writes reads back as the same control point.</summary>
        [Fact]
        public void InsertedControlPointReadsBack()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var dialog = new MarkerOptions(doc, "CP4") { PlacemntKey = "Grid", Description = "Column A-1", ScltbxControl = "2" };
                BuildingControlPoint cp = dialog.NewCOntrolPoint;
                cp.Location = new Point3d(100, 200, 10);
                Point3d at = cp.Location;
                Scale3d scale = cp.Scale;
                Assert.Equal(acad::Autodesk.AutoCAD.Runtime.ErrorStatus.OK, BlockCreator.UpdateBldgBlockObject("", "BuildingControlPoint", ref at, ref scale,
                    cp.PlacementKey, cp.PointString, cp.Northing.ToString(), cp.Easting.ToString(), cp.Elevation.ToString(), cp.PointDesc, 90, cp.Level));

                ObjectId id = doc.Editor.SelectAll(new acad::Autodesk.AutoCAD.EditorInput.SelectionFilter(new BuildingControlPoint().BlkFilter)).Value.GetObjectIds().Single();
                var read = new BuildingControlPoint();
                Assert.True(read.CreateBuildingControlPointFromBlk(id, doc, true));
                Assert.Equal(4, read.PointNumber);
                Assert.Equal("Column A-1", read.PointDesc);
                Assert.Equal("Grid", read.Layer);
                Assert.Equal(200, read.Northing);
                Assert.Equal(new Scale3d(2).X, read.Scale.X);
            });
        }
    }
}
