extern alias acad;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::DRADATOR.DataAccess;
using acad::DRADATOR.Model;
using acad::DRADATOR.Presenter.FabricationData;
using acad::Hangers;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.BraneVo
{
    public class HangerBomTests
    {
        [Fact]
        public void CommandsStopAtTheirLicenceCheck()
        {
            string output = AcadRun.Host(File.ReadAllLines(Path.Combine(StartTests.RepoRoot(), "examples", "acad", "bom.scr")));
            Assert.Contains("CTAB = Layout1", output);
            Assert.Contains(" GTPS_AddCADmepPts", output.Split('\n').Single(l => l.StartsWith("Registered ")));
            foreach (string check in new[] { "GTPS", "EA", "CADmepPts" })
                Assert.Contains("licence (" + check + "): License could not be found.", output);
            Assert.EndsWith("Entities:", output.TrimEnd());
        }

        private static void Marker(double x, string number, string text)
        {
            var at = new Point3d(x, 0, 10);
            var s = new Scale3d(1);
            LocationPointInserter.InsertLocationPoint("", "LocationPoint", ref at, ref s, "LocationPoint", number, text, "DUCT", "", "", "", "");
        }

        /// <summary>GTPS_HangerBom behind its check: the markers' hanger types come from HangerTypes.csv (flat-file
        /// mode), wire hangers of one HS-1-Hanger value share a row, and with CTAB on a layout the table goes to paper space.</summary>
        [Fact]
        public void HangerTypesFromTheFlatFileFillPaperSpaceTables()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                Marker(0, "1", "Wire Hanger WH-1");
                Marker(48, "2", "Wire Hanger WH-2");
                Marker(96, "3", "Valve tag");
                Application.SetSystemVariable("CTAB", "Layout1");
                Assert.NotEqual("Model", LayoutManager.Current.CurrentLayout);
                UPKDataStore.CurrentMode = DataStoreModes.FlatFile;
                DBOperations.Instance.FlatfileCnnString = "Data Source=HangerTypes.csv";
                var lp = doc.GetPartition().GetObjectIds().Select(id => { var p = new LocationPoint(); Assert.True(p.CreateLocationPointFromBlk(id, doc, true)); return p; }).ToList();
                DatabaseConnection.GetHangerTypes(InsulationKind.old);
                lp.SetHgrParameters();
                Assert.Equal(new[] { "WH-1/Duct", "WH-2/Pipe", "/DUCT" }, lp.Select(p => p.lgHangerItem.serial + "/" + p.lgHangerItem.group));
                var wire = new WireHangerList();
                wire.Add(lp[0].lgHangerItem);
                Assert.Equal(0, wire.GetItem(lp[1].lgHangerItem.GetParameterValue("HS-1-Hanger")));
                DuctHangerTable dt = Tables.CreateDuctHangerTable("BOM WIRE HANGERS", new Point3d(1, 8, 0), wire.GetItems(), doc);
                Assert.True(Tables.Write(dt));
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    var table = ((BlockTableRecord)t.GetObject(bt[BlockTableRecord.PaperSpace], OpenMode.ForRead)).Cast<ObjectId>().Select(id => t.GetObject(id, OpenMode.ForRead)).OfType<Table>().Single();
                    // The row is the hanger type that HangerTypes.csv gives the first marker.
                    Assert.Equal("WH-1 Wire Hanger Duct", string.Join(" ", Enumerable.Range(0, 3).Select(c => table.Cells[2, c].TextString)));
                    Assert.Equal(3 * Tables.RowHeight, dt.Height);
                }
            });
        }

        /// <summary>GTPS_HangerBlockBom behind its check: the catalogue counts each template's selected blocks by their style values.</summary>
        [Fact]
        public void HangerBlocksCountedByStyle()
        {
            Type catalogType = typeof(AppHost).Assembly.GetType("Hangers.BlockCatalog");
            object catalog = Activator.CreateInstance(catalogType, true);
            object strap = ((System.Collections.IList)catalogType.GetField("Templates").GetValue(catalog))[2];
            var refs = (List<BlockReference>)strap.GetType().GetField("BlockRefs").GetValue(strap);
            foreach (string gauge in new[] { "18", "22", "18" })
            {
                var br = new BlockReference(Point3d.Origin, ObjectId.Null);
                br.DynamicBlockReferenceProperties.Add(new DynamicBlockReferenceProperty("StrapGauge", gauge, false));
                refs.Add(br);
            }
            catalogType.GetMethod("CountQuantity").Invoke(catalog, new object[] { null });
            var rows = (List<List<List<string>>>)catalogType.GetMethod("ReportOn").Invoke(catalog, null);
            Assert.Equal(new[] { "GTP_STRAP 18 2", "GTP_STRAP 22 1" }, rows[2].Select(r => string.Join(" ", r)));
        }

        /// <summary>APL_ConvertFacesToLines behind its check ("All"): every face becomes lines along its edges, an edge two faces share drawn once.</summary>
        [Fact]
        public void FacesBecomeLinesSharedEdgesOnce()
        {
            Document doc = AcadRun.NewDocument();
            Point3d a = Point3d.Origin, b = new Point3d(10, 0, 0), c = new Point3d(10, 10, 2), d = new Point3d(0, 10, 2);
            AcadRun.Add(doc, new Face(a, b, c, c, true, true, true, true));
            AcadRun.Add(doc, new Face(a, c, d, d, true, true, true, true));
            BlockInserter.ConvertFaceGroupsToLines(doc, BlockInserter.GetAllFaces(doc));
            Assert.Empty(BlockInserter.GetAllFaces(doc));
            using (Transaction t = doc.TransactionManager.StartTransaction())
                Assert.Equal(5, ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>().Count(id => t.GetObject(id, OpenMode.ForRead) is Line));
        }
    }
}
