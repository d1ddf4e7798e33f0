extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::DRADATOR.Model;
using acad::Hangers;
using acad::Stubs.AutoCAD;
using Program.Tests.Acad;
using Xunit;

namespace Program.Tests.Acad.OffsetHangers
{
    public class OffsetHangerTests
    {
        [Fact]
        public void OffsetPointCommandStopsAtItsLicenceCheck()
        {
            string output = AcadRun.Host("GTPS_PointOffsetPts", "0,0,0", "1,1,0");
            Assert.Contains(" GTPS_PointOffsetPts,", output);
            Assert.Contains("licence (Authorized): License could not be found.", output);
            // Nothing was asked or placed: the script's points are left unread as commands.
            Assert.DoesNotContain("Select Base point", output);
            Assert.DoesNotContain("LocationPoint", output.Substring(output.IndexOf("Entities:")));
        }

        /// <summary>The offset command reads and raises the counters, texts and name lists the placement commands keep.</summary>
        [Fact]
        public void OffsetCommandSharesThePlacementCommandsStore()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var placement = new BlockDataReader(doc);
                placement.IntValues[BlockDataReader.DuctCountKey] = 7;
                placement.SaveIntValues();
                placement.StringValues[BlockDataReader.PipeLayerKey] = "P-HW";
                placement.SaveStringValues();

                var offset = new BlockDataReader(doc);
                Assert.Equal(7, offset.ReadIntValues()[BlockDataReader.DuctNumberKey]);
                Assert.Equal("P-HW", offset.ReadTextValues()[BlockDataReader.PipeTextKey]);
                offset.LoadDuctValues();
                offset.DuctValues.Add("M-SUPPLY");
                offset.ListValues[BlockDataReader.DuctListKey] = offset.DuctValues;
                offset.SaveValues();
                offset.SetValue(BlockDataReader.DuctLocationKey, new acad::Autodesk.AutoCAD.DatabaseServices.TypedValue(18, "Level 2"));

                var again = new BlockDataReader(doc);
                again.LoadDuctLayers();
                Assert.Equal(new[] { "M-SUPPLY" }, again.DuctLayers);
                Assert.Equal("Level 2", again.ReadValue(BlockDataReader.DuctLocationKey, System.TypeCode.String).Value);
            });
        }

        /// <summary>Corners (1,0) and (11,0) start the run at (6,0); the end lies on the corners' line at the
        /// cursor's distance (30); hangers start 2 in from the start and follow every 10 up to the end.</summary>
        [Fact]
        public void HangerJigLaysHangersFromTheJointOffsetAtTheSpacing()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var jig = new HangerJig(Point3d.Origin, false) { Spacing = 10 };
                HostScript.Lines = new Queue<string>(new[] { "1,0,0", "11,0,0", "6,30,0" });
                for (int i = 0; i < 3; i++)
                {
                    jig.PromptCounter = i;
                    Assert.Equal(acad::Autodesk.AutoCAD.EditorInput.PromptStatus.OK, doc.Editor.Drag(jig).Status);
                }
                Assert.Equal(new Point3d(-24, 0, 0), jig.EndPt);
                Assert.Equal(new[] { 4.0, -6, -16 }, jig.HangerPts.Cast<Point3d>().Select(p => p.X));
                Assert.Equal(3, ComJig.ipMarkGeneratorJig.Marks.Count);
                var line = (acad::Autodesk.AutoCAD.DatabaseServices.Line)jig.GetEntity();
                Assert.Equal(new Point3d(6, 0, 0), line.StartPoint);
            });
        }

        [Fact]
        public void DuctHangerTablesReadFromTheEmbeddedTables()
        {
            DuctHangerList rect = DuctHangerList.SmacnaRect0Hangers;
            Assert.Equal(new[] { 30.0, 72, 96 }, rect.Select(h => h.Width));
            Assert.Equal(0.375, rect[1].Length);
            Assert.Equal(120, rect[0].Depth);

            PointProfile round = DuctHangerList.SmacnaRound0Hangers[1];
            Assert.Equal(18, round.Width);
            Assert.Equal(12, round.Clearance);
            Assert.Equal(0.25, round.Length);
            Assert.Equal(2, round.Repeat);
            Assert.Equal(12, round.Depth);

            // A table that is not shipped gives no list.
            Assert.Null(DuctHangerList.SmacnaRect1Hangers);
        }
    }
}
