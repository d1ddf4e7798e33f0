extern alias revit;

using System.Collections.Generic;
using System.Linq;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.DB.Plumbing;
using revit::Autodesk.Revit.UI;
using revit::DRADATOR.ModelRev;
using revit::PelviDex;
using revit::Support;
using Xunit;

namespace Program.Tests.Revit.AddPoints
{
    /// <summary>CmdConnectPoints behind its licence check: which points are joined and with what.</summary>
    public class ConnectPointsTests
    {
        private static List<LocationPointRev> Points(params double[] numbers) =>
            numbers.Select(n => new LocationPointRev(new XYZ(n, 0, 5)) { PointNumber = n }).ToList();

        private static List<string> Connect(int join, int type, int topOrBottom, List<LocationPointRev> pts, double size = -1.0)
        {
            var doc = new Document("connect");
            doc.Add(new Level(doc) { Name = "Level 1", Elevation = 0 });
            ElementId pipeType = doc.Add(new PipeType(doc) { Name = "Standard" }).Id;
            doc.Add(new PipingSystemType(doc) { Name = "Domestic" });
            using (var t = new Transaction(doc, "Connect Points"))
            {
                t.Start();
                Assert.True(CmdConnectPoints.ProcessConnectPoints(new UIDocument(doc), join, type, topOrBottom, pts, null, pipeType, size, 10.0, 0.0));
                t.Commit();
            }
            return doc.AllElements.OfType<MEPCurve>().Concat<Element>(doc.AllElements.OfType<ModelCurve>())
                .Select(e => ((LocationCurve)e.Location).Curve).Select(c => $"{c.GetEndPoint(0)}-{c.GetEndPoint(1)}").ToList();
        }

        [Fact]
        public void Numbered_JoinsConsecutiveWholeNumbersOnly()
        {
            // 12.5 is dropped, 3-4-5 are joined in number order, 8 has no neighbour
            Assert.Equal(new[] { "(3, 0, 5)-(4, 0, 5)", "(4, 0, 5)-(5, 0, 5)" }, Connect(0, 0, 0, Points(5, 12.5, 3, 8, 4)));
        }

        [Fact]
        public void Pipe_ShotOnTopRunsHalfItsDiameterLower()
        {
            Assert.Equal(new[] { "(1, 0, 4.5)-(2, 0, 4.5)" }, Connect(0, 1, 0, Points(1, 2), 1.0));
            Assert.Equal(new[] { "(1, 0, 5.5)-(2, 0, 5.5)" }, Connect(0, 1, 1, Points(1, 2), 1.0));
        }

        [Fact]
        public void FlexPipe_EachNumberedRunIsOnePipe()
        {
            // 1-2 and 5-6 are two runs: each is one flex pipe from its first point to its last
            Assert.Equal(new[] { "(1, 0, 5)-(2, 0, 5)", "(5, 0, 5)-(6, 0, 5)" }, Connect(0, 5, 0, Points(1, 2, 5, 6)));
        }

        [Fact]
        public void All_JoinsEveryPointWithEveryOther()
        {
            // one path 1,3,1, 2,1,2, 3,1,3,2,3 (the next point is reached by the outer loop): ten segments
            List<string> lines = Connect(1, 0, 0, Points(1, 2, 3));
            Assert.Equal(10, lines.Count);
            Assert.Equal(new[] { "(1, 0, 5)-(3, 0, 5)", "(3, 0, 5)-(1, 0, 5)", "(1, 0, 5)-(2, 0, 5)" }, lines.Take(3));
        }

        [Fact]
        public void TypedLengths_FeetAndInches()
        {
            Assert.Equal(10.5, UnitConversion.get_dimensionFootInches(null, "10' 6\""));
            Assert.Equal(4.0 / 12, UnitConversion.get_dimensionFootInches(null, "4\""), 9);
            Assert.Equal(12.5, UnitConversion.get_dimensionFootInches(null, UnitConversion.FeetToString(null, 12.5)));
            Assert.Equal(0.0, UnitConversion.get_dimensionFootInches(null, "four"));
        }
    }
}
