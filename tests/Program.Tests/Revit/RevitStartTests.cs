extern alias revit;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.UI;
using revit::DRADATOR.ModelRev;
using revit::PelviDex;
using revit::Stubs.Revit;
using Xunit;

namespace Program.Tests.Revit
{
    /// <summary>The add-in started by the stand-in Revit host, as the README's start command runs it.</summary>
    public class RevitStartTests
    {
        internal static string Data(string name) => Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "Revit", name);

        internal static string Run(string model, params string[] script)
        {
            var output = new StringWriter();
            Ui.Run(() => Host.Run(typeof(RevitMainApp).Assembly.Location, Data(model), script, output));
            return output.ToString();
        }

        [Fact]
        public void Start_BuildsRibbonAndLicenceRefusesEveryCommand()
        {
            string output = Run("tower.json", File.ReadAllLines(Data("start.txt")));
            Assert.Contains("OnStartup PelviDex.RevitMainApp: Succeeded", output);
            Assert.Contains("  panel 'Point Layout'\n    button APL_Get_License 'Get License' -> PelviDex.CmdGetLicense\n    button APL_Return_License 'Return License' -> PelviDex.CmdReturnLicense (disabled)", output);
            Assert.Contains("  panel 'Import / Export' (disabled)\n    button APL_CreateDXF 'Create DXF' -> PelviDex.CmdCreateDXF", output);
            Assert.Contains("> button APL_Get_License\nResult: Failed\nMessage: License could not be found.", output);
            Assert.Contains("button APL_CreateDXF is disabled", output);
            Assert.Contains("> command PelviDex.CmdCreateDXF\nResult: Failed\nMessage: License could not be found.", output);
            Assert.DoesNotContain("changed:", output);
            Assert.Contains("OnShutdown PelviDex.RevitMainApp: Succeeded", output);
        }

        [Fact]
        public void EveryLicensedCommand_StopsAtItsCheck()
        {
            string[] gated = { "CmdCreateDXF", "CmdCreateSharedCoord", "CmdExportParams", "CmdImportParams", "CmdManagePoints",
                               "CmdModifyPoints", "CmdReNumPts", "CmdTransformObject", "CmdReturnLicense",
                               "CmdComparePts", "CmdFindAndReplace", "CmdGridOffsetReport", "CmdRawFileMonitor", "CmdPointTag", "CmdImportAutomatePts", "CmdImportPts", "CmdPointCloudLevelAnalysis", "CmdExportPts",
                               "CmdConnectPoints", "CmdAddInstancePts", "CmdConduitStubUps", "CmdAddFabricationHangerPts",
                               "CmdAddFabricationPartPts", "CmdAddWallPts", "CmdAddFabricationRunPts", "CmdAddRoomPts", "CmdAddModelLinePts", "CmdPipeStubUps", "CmdLocateDuplicates", "CmdAddFacePts" };
            string output = Run("tower.json", gated.Select(c => "command PelviDex." + c).ToArray());
            Assert.Equal(gated.Length, output.Split('\n').Count(l => l == "Message: License could not be found."));
            Assert.DoesNotContain("changed:", output);
        }

        [Fact]
        public void Export_NumbersNestedPointsOfFamilyOnly()
        {
            string family = Run("bracket_family.json", "export");
            Assert.Contains("changed: 502 'Wall Pt' PointNumber:  -> 3", family);
            Assert.Contains("changed: 503 'Wall Pt' PointNumber: 1 -> 4", family);
            Assert.Contains("transaction 'APL_CheckNumberNested' committed", family);
            string project = Run("tower.json", "export");
            Assert.DoesNotContain("PointNumber:", project);
        }

        [Fact]
        public void FamilyTools_LinkNestedPointSetsThenCleanUnlinked()
        {
            string output = Run("bracket_family.json", File.ReadAllLines(Data("family_tools.txt")));
            Assert.Contains("family parameter GTP_PointNumber_0 linked to 500.GTP_PointNumber_0", output);
            Assert.Contains("family parameter GTP_PointNumber_1 added", output);
            Assert.Contains("type 'Heavy': GTP_LinkedParam_1 = GTP_PointNumber_1", output);
            Assert.Contains("family parameter GTP_PointNumber_3 removed", output);
            Assert.DoesNotContain("GTP_PointNumber_0 removed", output);
            Assert.Equal(2, output.Split('\n').Count(l => l == "Result: Succeeded"));
            string project = Run("tower.json", "command PelviDex.CmdCleanFamily");
            Assert.Contains("Result: Succeeded", project);
            Assert.DoesNotContain("changed:", project);
        }

        [Fact]
        public void PointTools_SelectPickedPointsAndZoomToNumber()
        {
            string output = Run("tower.json", File.ReadAllLines(Data("points.txt")));
            Assert.Contains("pick: Select points: ESC for Cancel. > 1001 1003 1101\nResult: Succeeded\n  changed: selection: 1001 1003 1101\n", output);
            Assert.Contains("changed: view shows 1002\n  changed: selection: 1002\n", output);
            string none = Run("tower.json", "command PelviDex.CmdZoomPts", "> txtInput=X9", "> click OK", "> click OK");
            Assert.Contains("dialog '': click OK\nResult: Succeeded", none);
            Assert.DoesNotContain("changed:", none);
        }

        [Fact]
        public void FindAsymWalls_SelectsWallsOfChosenAsymmetricType()
        {
            string output = Run("tower.json", File.ReadAllLines(Data("walls.txt")));
            Assert.Contains("> command PelviDex.CmdFindAsymWalls\n", output);
            Assert.EndsWith("Result: Succeeded\n  changed: selection: 2001 2004\n", output.Substring(0, output.IndexOf("OnShutdown")));
            // a symmetric type is not offered, so its wall is not selected
            string symmetric = Run("tower.json", "select 2002", "command PelviDex.CmdFindAsymWalls", "> lstItems=Interior - Partition", "> click OK");
            Assert.Contains("Result: Succeeded\n  changed: selection: \n", symmetric);
        }

        [Fact]
        public void AddExtrusionPts_MarksTopCornersOnce()
        {
            var script = File.ReadAllLines(Data("extrusion.txt")).ToList();
            script.AddRange(script.Skip(1).ToList());    // the same command again: the corners have points now
            string output = Run("tower.json", script.ToArray());
            Assert.Equal(new[] { "(20, 20, 10)", "(24, 20, 10)", "(24, 24, 10)", "(20, 24, 10)" },
                output.Split('\n').Where(l => l.Contains("added FamilyInstance")).Select(l => l.Substring(l.IndexOf(" at ") + 4)));
            Assert.Equal(4, output.Split('\n').Count(l => l.EndsWith("PointDescription:  -> Extrusion Pt")));
            Assert.Equal(2, output.Split('\n').Count(l => l == "Result: Succeeded"));
        }

        [Fact]
        public void Idle_DrawsPendingPointsOnce()
        {
            Document doc = ModelFile.Load(Data("tower.json"));
            var uiapp = new UIApplication(new revit::Autodesk.Revit.ApplicationServices.Application());
            uiapp.ActiveUIDocument = new UIDocument(doc);
            var uicapp = new UIControlledApplication(uiapp);
            new RevitMainApp().OnStartup(uicapp);
            RevitMainApp.Unsubscribe();
            RevitMainApp.Subscribe();
            RevitMainApp.revitAuto = new AutoImporter();
            var lp = new LocationPointRev(new XYZ(4, 5, 0), "DUCT", 1.0, "riser") { PointPrefix = "D", PointNumber = 12 };
            RevitMainApp.TSPoints.Add(lp);

            uicapp.RaiseIdling();
            uicapp.RaiseIdling();

            Assert.True(lp.BlockId_ != null, string.Join("\n", doc.Changes));
            var drawn = doc.GetElement(lp.BlockId_);
            Assert.Equal("Duct Pt", drawn.Name);
            Assert.Equal("D12", drawn.LookupParameter("PointNumber").AsString());
            Assert.Equal("riser", drawn.LookupParameter("PointDescription").AsString());
            Assert.Single(doc.Changes, c => c.StartsWith("added"));
            RevitMainApp.Unsubscribe();
        }
    }
}
