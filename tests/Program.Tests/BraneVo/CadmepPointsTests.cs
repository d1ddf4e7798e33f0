extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using MepObjects;
using Program.Tests.Acad;
using Xunit;
using PositionMarker = acad::BraneVo.PositionMarker;

namespace Program.Tests.BraneVo
{
    public class CadmepPointsTests
    {
        /// <summary>GTPS_AddCADmepPts behind its check: the CADmep items' ends are positioning points, a hanger item
        /// gives its position; each point keeps its item's number; "Top" keeps each item's highest points.</summary>
        [Fact]
        public void ItemPositionsByMarkTypeAndElevation()
        {
            Document doc = AcadRun.NewDocument();
            ObjectId duct = AcadRun.Add(doc, new Maps_Solid { StartPoint = new Point3d(0, 0, 10), EndPoint = new Point3d(0, 10, 12), ItemNumber = 7 });
            ObjectId hanger = AcadRun.Add(doc, new Maps_Solid { StartPoint = new Point3d(0, 5, 9), EndPoint = new Point3d(0, 5, 9), SystemCode = "Hanger", ItemNumber = 8 });
            var both = new PositionMarker();
            both.configureData(null, 2);
            both.filterByElevationType(2, 1);
            Assert.Equal(new[] { "7 (0,10,12)", "8 (0,5,9)" }, both.locationData.Select(p => p.getPointNumber() + " " + p.getInsPt()));
            Assert.Equal(System.Math.PI / 2, both.locationData[0].getBlockRotation(), 6);
            var hangers = new PositionMarker();
            hangers.configureData(new List<string> { duct.Handle.Value.ToString("X") }, 1);
            Assert.Empty(hangers.locationData);
        }
    }
}
