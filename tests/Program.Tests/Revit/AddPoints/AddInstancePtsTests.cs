extern alias revit;

using revit::Autodesk.Revit.DB;
using revit::Stubs.Revit;
using revit::Support;
using Xunit;

namespace Program.Tests.Revit.AddPoints
{
    /// <summary>CmdAddInstancePts behind its licence check: host values on the new point, the stored counter.</summary>
    public class AddInstancePtsTests
    {
        [Fact]
        public void SetFromElement_CopiesHostValuesButKeepsThePointsOwn()
        {
            Document doc = ModelFile.Load(Program.Tests.Revit.RevitStartTests.Data("tower.json"));
            Element point = doc.GetElement(new ElementId(1003)), host = doc.GetElement(new ElementId(1001));
            point.AddParameter("Mark", StorageType.String, "");
            point.AddParameter("Offset", StorageType.Double, 0.0);
            host.AddParameter("Mark", StorageType.String, "A1");
            host.AddParameter("Offset", StorageType.String, "high");      // other storage: not copied
            using (var t = new Transaction(doc, "place"))
            {
                t.Start();
                ElementParameterSetter.SetFromElement((FamilyInstance)point, host.Id);
                t.Commit();
            }
            Assert.Equal(("A1", 0.0, "2001", "duct riser"), (point.LookupParameter("Mark").AsString(), point.LookupParameter("Offset").AsDouble(),
                point.LookupParameter("PointNumber").AsString(), point.LookupParameter("PointDescription").AsString()));
        }

        [Fact]
        public void Counter_NextNumberIsStoredUnderThePointTypesStartKey()
        {
            Document doc = ModelFile.Load(Program.Tests.Revit.RevitStartTests.Data("tower.json"));
            var writer = new ProjectParameterWriter(doc);
            using (var t = new Transaction(doc, "Finish"))
            {
                t.Start();
                writer.TagStartNumbers[ProjectParameterWriter.GetName("Duct Pt")] = 7;
                writer.SaveFile();
                t.Commit();
            }
            Assert.Equal(7, new ProjectParameterWriter(doc).TagStartNumbers[ProjectParameterWriter.DuctStartKey]);
        }
    }
}
