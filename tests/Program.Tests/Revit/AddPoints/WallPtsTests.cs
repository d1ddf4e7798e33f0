extern alias revit;

using System.Collections.Generic;
using System.Linq;
using revit::Autodesk.Revit.DB;
using revit::Stubs.Revit;
using Xunit;

namespace Program.Tests.Revit.AddPoints
{
    /// <summary>CmdAddWallPts behind its licence check: which faces count and the points along an edge.</summary>
    public class WallPtsTests
    {
        [Fact]
        public void EdgePoints_DivideTheEdgeBetweenTheOffsets()
        {
            Document doc = ModelFile.Load(Program.Tests.Revit.RevitStartTests.Data("tower.json"));
            Solid prism = (Solid)doc.GetElement(new ElementId(3001)).get_Geometry(new Options()).First();
            Face top = prism.Faces.First(f => f.ComputeNormal(new UV(0, 0)).Z > 0.5);
            Edge edge = top.EdgeLoops.get_Item(0).get_Item(0);                    // (20,20,10) to (24,20,10)
            var args = new object[] { edge, 3, new List<XYZ>(), 0.5, 0.5 };
            ConduitStubUpsTests.Helper("GetCurveXYZ", args);
            Assert.Equal(new[] { 21.25, 22.0, 22.75 }, ((List<XYZ>)args[2]).Select(p => p.X));
            // only faces facing up or down carry points
            Assert.Equal(new[] { true, true, false }, new[] { top, prism.Faces.First(f => f.ComputeNormal(new UV(0, 0)).Z < -0.5), prism.Faces.Last() }
                .Select(f => (bool)ConduitStubUpsTests.Helper("IsVertical", f.ComputeNormal(new UV(0, 0)), 0.001)));
        }
    }
}
