extern alias revit;

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.UI;
using revit::DRADATOR.ModelRev;
using revit::Stubs.Revit;
using Xunit;

namespace Program.Tests.Revit
{
    /// <summary>The point classes behind the licence checks: reading elements, numbering, sorting.</summary>
    public class ModelRevTests
    {
        private static Document Tower() => ModelFile.Load(RevitStartTests.Data("tower.json"));

        private static Element El(Document doc, long id) => doc.GetElement(new ElementId(id));

        [Fact]
        public void LocationPointRev_ReadsElementAndParameters()
        {
            Document doc = Tower();
            var lp = new LocationPointRev();
            Assert.True(lp.CreateLocationPointFromBlk(El(doc, 1001), doc, true));
            Assert.Equal(("W", 3001.0, "W3001"), (lp.PointPrefix, lp.PointNumber, lp.PointString));
            Assert.Equal("wall corner", lp.PointDesc);          // empty on the element: the type's description
            Assert.Equal(("Wall Pt", "Level 1"), (lp.Type, lp.Level));
            Assert.Equal(10.0, lp.Easting);

            var cp = new LocationPointRev();
            Assert.False(cp.CreateLocationPointFromBlk(El(doc, 1101), doc, true));
            Assert.Equal(new[] { 1001L, 1002, 1003 }, LocationPointRev.GetBlocks(doc, true, false).Select(e => e.Id.Value));   // the one point family, less its control point
            Assert.Equal(new List<string> { "A", "12", "", "" }, LocationPointRev.ParsePointString("A12"));
            Assert.Equal(new List<string> { "", "12", "" }, LocationPointRev.ParsePointString("12"));
        }

        [Fact]
        public void LocationPointRev_LinkedPointTakesItsLevelFromTheLink()
        {
            var lp = new LocationPointRev();
            Assert.True(lp.CreateLocationPointFromBlk(El(Tower(), 1001), new Document("host"), true));
            Assert.Equal("Level 1", lp.Level);
        }

        [Fact]
        public void GetDuctHangerItem_QuoteBeforeHangerLeavesTheLengthZero()
        {
            var lp = new LocationPointRev { Type = "Rod Pt", PointDesc = "3/8\" Rod Hanger 24" };
            Assert.Equal(0, lp.GetDuctHangerItem().LengthNeeded);
        }

        [Fact]
        public void CompareTo_ByEastingPutsTheLargerEastingFirst()
        {
            LocationPointRev.SortingBy = revit::Support.Level2.Gamma;
            try
            {
                var pts = new[] { 10.0, 30, 20 }.Select(x => new LocationPointRev { Location = new XYZ(x, 0, 0) }).ToList();
                pts.Sort();
                Assert.Equal(new[] { 30.0, 20, 10 }, pts.Select(p => p.Easting));
                BuildingControlPoint.SortingBy = revit::Support.Level2.Gamma;
                var cps = new[] { 10.0, 30, 20 }.Select(x => new BuildingControlPoint { Location = new XYZ(x, 0, 0) }).ToList();
                cps.Sort();
                Assert.Equal(new[] { 30.0, 20, 10 }, cps.Select(p => p.Easting));
            }
            finally { LocationPointRev.SortingBy = BuildingControlPoint.SortingBy = revit::Support.Level2.PointNumber; }
        }

        [Fact]
        public void BuildingControlPoint_ReadsControlPointsOnly()
        {
            Document doc = Tower();
            var cp = new BuildingControlPoint();
            Assert.True(cp.CreateBuildingControlPointFromBlk(El(doc, 1101), doc, true));
            Assert.Equal(("CP", 7.0, "site control", "Control", "Benchmark", "Level 1"),
                (cp.PointPrefix, cp.PointNumber, cp.PointDesc, cp.Role, cp.FamilyType, cp.Level));
            Assert.Equal((100.0, 200.0), (cp.Easting, cp.Northing));
            Assert.False(new BuildingControlPoint().CreateBuildingControlPointFromBlk(El(doc, 1001), doc, true));
            Assert.Equal(new[] { 1101L }, BuildingControlPoint.GetBlocks(doc, false).Select(e => e.Id.Value));
        }

        [Fact]
        public void DeletePoints_DeletesTheChosenPoint()
        {
            Document doc = Tower();
            var uiapp = new UIApplication(new revit::Autodesk.Revit.ApplicationServices.Application()) { ActiveUIDocument = new UIDocument(doc) };
            var cp = new BuildingControlPoint();
            Assert.True(cp.CreateBuildingControlPointFromBlk(El(doc, 1101), doc, true));
            object manager = typeof(PointSetFactory).GetMethod("Create", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new ExternalCommandData(uiapp), new List<BuildingControlPoint> { cp } });
            Ui.Run(() =>
            {
                global::Stubs.Hosts.DialogDriver.Attach(new Queue<string>(), s => { });   // an error box is closed, not waited on
                try
                {
                    using (var t = new Transaction(doc, "Manage Points"))   // the command's transaction, open while its table is shown
                    {
                        t.Start();
                        manager.GetType().GetMethod("DeletePoints").Invoke(manager, new object[] { new BindingList<object> { cp } });
                        t.Commit();
                    }
                }
                finally { global::Stubs.Hosts.DialogDriver.Detach(); }
            });
            Assert.Null(El(doc, 1101));
        }

        [Fact]
        public void UpdatePointNumber_NestedPointWritesLinkedHostParameter()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("bracket_family.json"));
            Element host = El(doc, 500), nested = El(doc, 501);
            host.AddParameter("GTP_PointNumber_0", StorageType.String, "");
            Assert.Throws<revit::Autodesk.Revit.Exceptions.ModificationOutsideTransactionException>(() => LocationPointRev.UpdatePointNumber(nested, "P9"));

            using (var t = new Transaction(doc, "number"))
            {
                t.Start();
                nested.LookupParameter("LinkedParam").Set("GTP_PointNumber_0");
                LocationPointRev.UpdatePointNumber(nested, "P9");
                t.Commit();
            }
            Assert.Equal("P9", host.LookupParameter("GTP_PointNumber_0").AsString());
            Assert.Equal("1", nested.LookupParameter("PointNumber").AsString());
        }

        [Theory]
        [InlineData(revit::Support.Rank.LL, "(0, 0, 0) (5, 8, 0) (10, 0, 0)")]
        [InlineData(revit::Support.Rank.UR, "(5, 8, 0) (10, 0, 0) (0, 0, 0)")]
        public void SortPoints_NumbersByDistanceFromCorner(revit::Support.Rank pattern, string order)
        {
            var sp = new SortPoints(1, pattern);
            sp.AcadPts_.AddRange(new[] { new XYZ(10, 0, 0), new XYZ(0, 0, 0), new XYZ(5, 8, 0) });
            sp.sortPoints();
            Assert.Equal(order, string.Join(" ", sp.LocationPts_.Select(p => p.Location)));
            Assert.Equal(new[] { 1.0, 2, 3 }, sp.LocationPts_.Select(p => p.PointNumber));
            Assert.Equal(4, sp.EndNumber);
        }

        [Fact]
        public void SortPointsFromBlocks_StackedPointsTakeDecimalNumbers()
        {
            Document doc = Tower();
            var sym = (FamilySymbol)El(doc, 21);
            var stacked = doc.Add(new FamilyInstance(doc, sym) { Location = new LocationPoint(new XYZ(0, 0, 0.25)) });
            stacked.AddParameter("PointNumber", StorageType.String, "");
            var sel = new List<Element> { El(doc, 1001), El(doc, 1002), El(doc, 1003), stacked };
            var sp = new SortPoints(1, revit::Support.Rank.LL);
            int count;
            using (var t = new Transaction(doc, "renumber"))
            {
                t.Start();
                count = sp.SortPointsFromBlocks(doc, sel, "NONE");
                t.Commit();
            }
            Assert.Equal(3, count);
            Assert.Equal(new[] { "W3", "W1", "2", "1.25" }, sel.Select(e => e.LookupParameter("PointNumber").AsString()));
            Assert.Equal(0, new SortPoints(1, revit::Support.Rank.LL).SortPointsFromBlocks(doc, sel, "PIPE"));
        }
    
        [Fact]
        public void PtsFileCopy_OffsetsPointsKeepsOtherValues()
        {
            string src = Path.GetTempFileName(), dst = Path.GetTempFileName();
            File.WriteAllLines(src, new[] { "2", "1.0 2.0 3.0 10 255 0 0", "4.5 5 6 20 0 255 0" });
            Assert.True(revit::SSONET.AplInterfaceFunctions.createNewPTSFile(src, dst, 100m, -2m, 0.5m));
            Assert.Equal(new[] { "2", "101.0 0.0 3.5 10 255 0 0", "104.5 3 6.5 20 0 255 0" }, File.ReadAllLines(dst));
            File.WriteAllLines(src, new[] { "1", "a b c" });
            Assert.False(revit::SSONET.AplInterfaceFunctions.createNewPTSFile(src, dst, 1m, 1m, 1m));
        }
    
        [Fact]
        public void ProjectParameterWriter_StartNumbersKeptWithDocument()
        {
            Document doc = Tower();
            var writer = new revit::Support.ProjectParameterWriter(doc);
            writer.TagStartNumbers[revit::Support.ProjectParameterWriter.WallStartKey] = 3010;
            Assert.Throws<revit::Autodesk.Revit.Exceptions.ModificationOutsideTransactionException>(() => writer.SaveFile());
            using (var t = new Transaction(doc, "save"))
            {
                t.Start();
                writer.SaveFile();
                t.Commit();
            }
            Assert.Equal(3010, new revit::Support.ProjectParameterWriter(doc).TagStartNumbers["WallStart"]);
            Assert.Empty(new revit::Support.ProjectParameterWriter(Tower()).TagStartNumbers);
        }
    }
}
