extern alias acad;
using System.Linq;
using acad::Autodesk.AutoCAD.Geometry;
using acad::DRADATOR.Presenter;
using acad::Hangers;
using Xunit;

namespace Program.Tests.Acad
{
    public class SortTests
    {
        [Theory]
        [InlineData(PipeStatusKind.LowerLeft, "0,0 1,0 3,4 6,8")]
        [InlineData(PipeStatusKind.UpperRight, "6,8 3,4 1,0 0,0")]
        public void PointsAreNumberedOutwardFromTheCorner(PipeStatusKind corner, string expectedOrder)
        {
            var sorter = new SortPoints(10, corner) { PointPrefix = "A", Type = "PIPE" };
            sorter.AcadPts_.AddRange(new[] { new Point3d(3, 4, 0), new Point3d(6, 8, 0), new Point3d(0, 0, 0), new Point3d(1, 0, 0) });
            sorter.sortPoints();

            Assert.Equal(expectedOrder, string.Join(" ", sorter.LocationPts_.Select(p => p.Location.X + "," + p.Location.Y)));
            Assert.Equal(new[] { "A10", "A11", "A12", "A13" }, sorter.LocationPts_.Select(p => p.PointString));
            Assert.Equal(14, sorter.EndNumber);
        }
    }
}
