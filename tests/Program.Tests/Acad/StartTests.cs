extern alias acad;
using System.IO;
using System.Linq;
using acad::DRADATOR.DataAccess;
using acad::valrelio_Core.FileUtils;
using Xunit;
using Welcome = acad::WELCOME.WELCOME;

namespace Program.Tests.Acad
{
    public class StartTests
    {
        [Fact]
        public void HostLoadsRunsScriptAndTerminates()
        {
            Welcome.SettingsFile = Path.Combine(Path.GetTempPath(), "acad-start-" + System.Guid.NewGuid().ToString("N"), "settings.ini");
            // A new session: other host runs in this test process may have had the session's first system-variable change
            // and the add-in's start (Initialize's setup runs once per process).
            AcadRun.OnUiThread(() =>
            {
                typeof(acad::BraneVo.GTPSCommands).GetField("firstrun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
                typeof(acad::BraneVo.GTPSCommands).GetField("ValrelioInitialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            });
            string output = AcadRun.Host(File.ReadAllLines(Path.Combine(RepoRoot(), "examples", "acad", "start.scr")));

            // The start attaches the registration menus (then the activation tab, whose WPF images Mono cannot load).
            Assert.Contains("Context menu: Point Layout: ACTIVATE, HELP, FORUM\n", output);
            Assert.Contains("Context menu of AcDbEntity: Point Layout: Point Layout [ACTIVATE, HELP, FORUM]\n", output);
            // Choosing Activate asks the licence server, which refuses.
            Assert.Contains("Command: CONTEXTMENU Point Layout/ACTIVATE\n\nAPL activation: License could not be found.", output);
            string registered = output.Split('\n').Single(l => l.StartsWith("Registered "));
            foreach (string name in new[] { "GTPS_AltSettingsFrm", "GTPS_SetValrelioHangerBlockHeights", "GTPS_AlignAnnotations", "GTPS_GetPts", "GTPS_AddPt", "GTPS_AddBlkInsert", "GTPS_PointPts", "GTPS_CenterOfPts", "GTPS_ImportCtrlPts", "GTPS_ImportPts", "GTPS_ComparePts", "GTPS_FindBlock", "GTPS_AddCivilPts" })
                Assert.Contains(" " + name + ",", registered + ",");
            // The first system-variable change runs the licence branch (refused), then WSCURRENT reaches scalechange.
            Assert.Contains("licence (PreLicensed): License could not be found.", output);
            Assert.Matches(@"Workspace changed from .* to 3D Modeling\.", output);
            Assert.Contains("dialog 'Alternate Settings': close", output);
            // GTPS_GetPts and GTPS_AddPt both stop at their licence check.
            Assert.Equal(2, output.Split(new[] { "licence (Full): License could not be found." }, System.StringSplitOptions.None).Length - 1);
            // GTPS_PointPts and GTPS_CurvePts.
            Assert.Equal(2, output.Split(new[] { "licence (PointPts): License could not be found." }, System.StringSplitOptions.None).Length - 1);
            // GTPS_FindBlock.
            Assert.Contains("licence (Licensed): License could not be found.", output);
            Assert.Contains("licence (CivilPts): License could not be found.", output);
            // GTPS_CenterOfPts, GTPS_ImportCtrlPts, GTPS_AddSelectionPts and GTPS_NestedCurvePts.
            Assert.Equal(4, output.Split(new[] { "licence (Authorized): License could not be found." }, System.StringSplitOptions.None).Length - 1);
            Assert.Equal(2, output.Split(new[] { "licence (Enterprise): License could not be found." }, System.StringSplitOptions.None).Length - 1);
            // GTPS_NumberPts, GTPS_NumberPts2 and GTPS_Export.
            Assert.Equal(3, output.Split(new[] { "licence (Verify): License could not be found." }, System.StringSplitOptions.None).Length - 1);
            Assert.Contains("Terminate BraneVo.GTPSCommands: done", output);
            Assert.Contains("Workspace=3D Modeling", File.ReadAllText(Welcome.SettingsFile));
            // The PPP file shipped beside the add-in was read at start-up and set the flat-file mode.
            Assert.Equal(DataStoreModes.FlatFile, UPKDataStore.CurrentMode);
            Assert.Contains("Supply Air", DXMLProjectParameters.Parameters["Systems"]);
        }

        internal static string RepoRoot()
        {
            string dir = Path.GetDirectoryName(new System.Uri(typeof(StartTests).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "test.sh"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
