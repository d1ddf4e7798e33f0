extern alias acad;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Hangers;
using acad::Stubs.AutoCAD;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.Acad.Mapping
{
    public class MappingDimensionTests
    {
        /// <summary>GTPSCommands.MappingAndDXF's licensed commands stop at their check; GTPS_About has none and opens its dialog.</summary>
        [Fact]
        public void LicensedCommandsStopAtTheirCheck()
        {
            // The add-in loads its settings once per process: from a fresh file, as the start test expects.
            acad::WELCOME.WELCOME.SettingsFile = Path.Combine(Path.GetTempPath(), "acad-mapping-" + System.Guid.NewGuid().ToString("N"), "settings.ini");
            string output = AcadRun.Host(File.ReadAllLines(Path.Combine(StartTests.RepoRoot(), "examples", "acad", "dims_about.scr")));
            // Counted from the first command: the add-in's start (the first host run of the process) asks for the ribbon too.
            Assert.Equal(6, output.Substring(output.IndexOf("Command: ")).Split(new[] { "licence (Licensed): License could not be found." }, System.StringSplitOptions.None).Length - 1);
            Assert.Contains("dialog 'About BraneVo': close", output);
        }

        /// <summary>GTPS_CreateDXF's dialog writes the block insertions and points of model space as DXF points.</summary>
        [Fact]
        public void DxfExportWritesThePointsOfModelSpace()
        {
            Document doc = AcadRun.NewDocument();
            BlockInserter.EnsureLayer(doc, "LP");
            AcadRun.Add(doc, new BlockReference(new Point3d(10, 20, 3), doc.Database.CurrentSpaceId) { Layer = "LP" });
            AcadRun.Add(doc, new DBPoint(new Point3d(1.5, 2, 0)));
            AcadRun.Add(doc, new Line(Point3d.Origin, new Point3d(5, 5, 0)));
            string file = Path.Combine(Path.GetTempPath(), "acad-mapping-" + System.Guid.NewGuid().ToString("N") + ".dxf");
            Assert.Equal(2, DxfExportOptions.Write(doc, file));
            string dxf = File.ReadAllText(file);
            File.Delete(file);
            Assert.StartsWith("0\nSECTION\n2\nENTITIES\n0\nPOINT\n8\nLP\n10\n10\n20\n20\n30\n3\n0\nPOINT\n8\n0\n10\n1.5\n", dxf);
            Assert.EndsWith("0\nENDSEC\n0\nEOF\n", dxf);
        }

        /// <summary>The mapping commands' name sources: the store's sections and texts (null when not stored), and the dialog's pairs,
        /// kept in the drawing on OK only: the next run of the dialog shows them, another drawing has its own.</summary>
        [Fact]
        public void MappingNamesComeFromTheStoreAndPairInTheDialog()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var store = new BlockDataReader(doc);
                store.LayerLists[BlockDataReader.SleeveLayersKey] = new List<string> { "S-SLEEVE" };
                store.SaveLayerLists();
                store.StringValues[BlockDataReader.SheetTitleKey] = "M-101";
                store.SaveStringValues();
                var reader = new BlockDataReader(doc);
                reader.ReadSection1();
                reader.ReadSection4();
                Assert.Equal(new[] { "S-SLEEVE" }, reader.Section1Names);
                Assert.Empty(reader.Section4Names);
                Assert.Equal(new[] { "M-101" }, SheetTextReader.Read(doc));
                Assert.Null(ClientTextReader.Read(doc));

                var form = new MappingOptions { StartPage = 2 };
                form.DesignNames.AddRange(reader.Section1Names);
                form.DrawingNames.Add("Hanger A");
                HostScript.Lines = new Queue<string>(new[] { "> listDrawing2=Hanger A", "> listDesign2=S-SLEEVE", "> click buttonMap2", "> click buttonOK" });
                global::Stubs.Hosts.DialogDriver.Attach(HostScript.Lines, s => { });
                Assert.Equal(DialogResult.OK, DialogRunner.Run(form));
                global::Stubs.Hosts.DialogDriver.Detach();
                Assert.Equal(new[] { new KeyValuePair<string, string>("Hanger A", "S-SLEEVE") }, form.CodeMapItems);
                Assert.Empty(form.AutoMapItems);
                using (var again = new MappingOptions())
                {
                    again.Show();
                    Assert.Equal("S-SLEEVE", ((DataGridView)again.Controls.Find("grid2", true)[0]).Rows[0].Cells[1].Value);
                    again.CodeMapItems.Add(new KeyValuePair<string, string>("Hanger B", "S-SLEEVE"));
                }
                // Closed without OK: nothing more is kept.
                Assert.Single(new MappingOptions().CodeMapItems);
                AcadRun.NewDocument();
                Assert.Empty(new MappingOptions().CodeMapItems);
            });
        }

        /// <summary>GTPS_DimListOverRides' list: Remove gives the selected rows' dimensions their measured value back.</summary>
        [Fact]
        public void DimensionListRemovesTheSelectedOverrides()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var a = new AlignedDimension(Point3d.Origin, new Point3d(3, 4, 0), new Point3d(0, 1, 0), "5 ft", ObjectId.Null);
                var b = new RotatedDimension(0, Point3d.Origin, new Point3d(3, 4, 0), new Point3d(0, 1, 0), "EQ", ObjectId.Null);
                Assert.Equal(5, a.Measurement, 9);
                Assert.Equal(3, b.Measurement, 9);
                var ids = new ObjectIdCollection(new[] { AcadRun.Add(doc, a), AcadRun.Add(doc, b) });
                var table = new DataTable("DimsList");
                table.Columns.Add("Value", typeof(string));
                table.Columns.Add("OverRide", typeof(string));
                table.Rows.Add("5.0000", "5 ft");
                table.Rows.Add("3.0000", "EQ");
                using (var form = new DimensionListDialogOptions { Table = table, DimensionIds = ids, Document = doc })
                {
                    form.Show();
                    var grid = (DataGridView)form.Controls.Find("dataGridView1", true)[0];
                    grid.ClearSelection();
                    grid.Rows[1].Selected = true;
                    ((Button)form.Controls.Find("buttonRemove", true)[0]).PerformClick();
                }
                Assert.Equal("5 ft", a.DimensionText);
                Assert.Equal("", b.DimensionText);
                Assert.Equal(new[] { "5 ft" }, table.Rows.Cast<DataRow>().Select(r => (string)r["OverRide"]));
                Assert.Equal(1, ids.Count);
            });
        }
    }
}
