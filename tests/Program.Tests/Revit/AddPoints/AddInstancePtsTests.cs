extern alias revit;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.UI;
using revit::PelviDex;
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
        public void ByType_OffersEachTypeOfTheFamilyAndMarksOnlyTheTickedOnes()
        {
            Document doc = ModelFile.Load(Program.Tests.Revit.RevitStartTests.Data("tower.json"));
            var family = doc.Add(new Family(doc) { Name = "Fixture" });
            var a = doc.Add(new FamilySymbol(doc, family) { Name = "A" });
            var b = doc.Add(new FamilySymbol(doc, family) { Name = "B" });
            var seed = doc.Add(new FamilyInstance(doc, a) { Location = new LocationPoint(new XYZ(30, 0, 0)) });
            doc.Add(new FamilyInstance(doc, b) { Location = new LocationPoint(new XYZ(40, 0, 0)) });
            // AddPts opens its own transactions, so it runs outside the one PointCommandsTests.Work opens
            var cmd = new CmdAddInstancePts();
            var uiapp = new UIApplication(new revit::Autodesk.Revit.ApplicationServices.Application()) { ActiveUIDocument = new UIDocument(doc) };
            uiapp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { seed.Id });
            typeof(CmdAddInstancePts).GetField("m_revit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cmd, new ExternalCommandData(uiapp));
            bool done = Ui.Run(() =>
            {
                global::Stubs.Hosts.DialogDriver.Attach(new Queue<string>(new[] { "> cbHow=All of chosen types", "> cbLabelMode=Family and type",
                    "> cbFamily=Duct Pt", "> click OK", "> lstItems=Fixture: B", "> click OK" }), s => { });
                try { return (bool)typeof(CmdAddInstancePts).GetMethod("AddPts", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cmd, null); }
                finally { global::Stubs.Hosts.DialogDriver.Detach(); }
            });
            Assert.True(done);
            Assert.Equal(new[] { "(40, 0, 0)" }, Program.Tests.Revit.PointCommandsTests.Placed(doc, "Fixture B").Select(p => ((LocationPoint)p.Location).Point.ToString()));
            Assert.Empty(Program.Tests.Revit.PointCommandsTests.Placed(doc, "Fixture A"));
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
