extern alias revit;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.DB.Architecture;
using revit::Autodesk.Revit.UI;
using revit::PelviDex;
using revit::Stubs.Revit;
using Xunit;

namespace Program.Tests.Revit
{
    /// <summary>The point commands' work behind their licence check: their own work method on a model, dialogs answered.</summary>
    public class PointCommandsTests
    {
        /// <summary>Runs the command's work method (after its check) in a transaction on the document, with the elements selected.</summary>
        internal static object Work(Document doc, object cmd, string method, IEnumerable<long> selected, params string[] dialog)
        {
            var uiapp = new UIApplication(new revit::Autodesk.Revit.ApplicationServices.Application());
            uiapp.ActiveUIDocument = new UIDocument(doc);
            uiapp.ActiveUIDocument.Selection.SetElementIds(selected.Select(i => new ElementId(i)).ToList());
            const BindingFlags own = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            cmd.GetType().GetField("m_revit", own)?.SetValue(cmd, new ExternalCommandData(uiapp));
            MethodInfo m = cmd.GetType().GetMethod(method, own);
            return Ui.Run(() =>
            {
                global::Stubs.Hosts.DialogDriver.Attach(new Queue<string>(dialog), s => { });
                try
                {
                    using (var t = new Transaction(doc, "work"))
                    {
                        t.Start();
                        object r = m.IsStatic ? m.Invoke(null, new object[] { uiapp.ActiveUIDocument }) : m.Invoke(cmd, null);
                        t.Commit();
                        return r;
                    }
                }
                finally { global::Stubs.Hosts.DialogDriver.Detach(); }
            });
        }

        internal static List<FamilyInstance> Placed(Document doc, string description) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => fi.LookupParameter("PointDescription")?.AsString() == description).ToList();

        [Fact]
        public void AddRoomPts_MarksCornersWithoutAPoint()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
            var room = doc.Add(new Room(doc));
            var c = new[] { new XYZ(0, 0, 0), new XYZ(10, 0, 0), new XYZ(10, 10, 0), new XYZ(0, 10, 0) };   // points stand at the first two
            room.Boundary.Add(c.Select((p, i) => new BoundarySegment(Line.CreateBound(p, c[(i + 1) % 4]))).ToList());
            Assert.True((bool)Work(doc, new CmdAddRoomPts(), "AddRoomPts", new[] { room.Id.Value }, "> click Selected"));
            Assert.Equal(new[] { "(10, 10, 0)", "(0, 10, 0)" }, Placed(doc, "Room Pt").Select(p => ((LocationPoint)p.Location).Point.ToString()));
        }

        [Fact]
        public void AddModelLinePts_MarksTheEndsAndEveryDistance()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
            var line = doc.Add(new ModelLine(doc) { Location = new LocationCurve(Line.CreateBound(new XYZ(20, 0, 0), new XYZ(32, 0, 0))) });
            Assert.True((bool)Work(doc, new CmdAddModelLinePts(), "AddModelLinePts", new[] { line.Id.Value },
                "> click Selected", "> click Distance", "> txtInput=3'", "> click OK"));
            Assert.Equal(new[] { 20.0, 23, 26, 29, 32 }, Placed(doc, "Model Line Point").Select(p => ((LocationPoint)p.Location).Point.X));
        }

        [Fact]
        public void PipeStubUps_MarksBothEndsWithTheDiameter()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
            var pipe = doc.Add(new revit::Autodesk.Revit.DB.Plumbing.Pipe(doc) { Name = "Pipe", Location = new LocationCurve(Line.CreateBound(new XYZ(40, 0, 10), new XYZ(40, 0, 0))) });
            pipe.AddParameter("Diameter", StorageType.Double, 0.5);
            Assert.True((bool)Work(doc, new CmdPipeStubUps(), "AddPipePts", new[] { pipe.Id.Value },
                "> cbHow=Selected", "> lstStyle=Both T/S B/E", "> cbLabelMode=Family and type", "> chkOption=true", "> cbFamily=Wall Pt", "> click OK"));
            Assert.Equal(new[] { "(40, 0, 0)", "(40, 0, 10)" }, Placed(doc, "6\" Pipe").Select(p => ((LocationPoint)p.Location).Point.ToString()));
        }

        [Fact]
        public void LocateDuplicates_AutomaticGivesTheLaterPointTheNextFreeNumber()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
            Element second = doc.GetElement(new ElementId(1002));
            second.AddParameter("PointNumber", StorageType.String, "W3001");          // as 1001
            Assert.Equal(0, Work(doc, new CmdLocateDuplicates(), "LocateDupes", new long[0], "> click Automatic", "> click OK"));
            Assert.Equal(("W3001", "W3002"), (doc.GetElement(new ElementId(1001)).LookupParameter("PointNumber").AsString(), second.LookupParameter("PointNumber").AsString()));
        }

        [Fact]
        public void ModifyPoints_ClosingTheClearBoxKeepsTheDescriptions()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
            Work(doc, new CmdModifyPoints(), "ModifyPoints", new long[0], "> click All", "> click Description", "> click OK", "> close");
            Assert.Equal("east face", doc.GetElement(new ElementId(1002)).LookupParameter("PointDescription").AsString());
        }

        [Fact]
        public void AddFacePts_MarksTheCornersOfAPickedElementsFaces()
        {
            Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
            var picks = new Queue<string>(new[] { "3001" });                    // the extrusion, then Esc
            revit::Autodesk.Revit.UI.Selection.Selection.Answer = p => picks.Count > 0 ? picks.Dequeue() : null;
            Assert.True((bool)Work(doc, new CmdAddFacePts(), "MarkFace", new long[0],
                "> click Elements", "> click Faces", "> click Edges", "> click Automatic", "> click Don't ask again"));
            var corners = Placed(doc, "Location Pt").Select(p => ((LocationPoint)p.Location).Point).ToList();
            Assert.Equal(8, corners.Count);
            Assert.All(corners, c => Assert.True((c.X == 20 || c.X == 24) && (c.Y == 20 || c.Y == 24) && (c.Z == 0 || c.Z == 10)));
        }
    }
}
