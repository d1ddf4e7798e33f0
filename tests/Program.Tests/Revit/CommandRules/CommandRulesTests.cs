extern alias revit;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using revit::Autodesk.Revit.DB;
using revit::PelviDex;
using revit::Stubs.Revit;
using Xunit;

namespace Program.Tests.Revit.CommandRules
{
    /// <summary>The rules behind the licence checks of the report, find/replace, monitor and import commands.</summary>
    public class CommandRulesTests
    {
        // CmdFindAndReplace: a find text is literal except '*', the replacement is literal text
        [Theory]
        [InlineData("Pipe 1/2\" (A)", "pipe 1/2\" (a) hanger", "Sleeve $1", "Sleeve $1 hanger")]
        [InlineData("DUCT*", "Duct 12x8 main", "Duct Pt", "Duct Pt")]
        [InlineData("Wall.Pt", "WallXPt", "x", "WallXPt")]
        public void FindAndReplace_PatternAndReplacement(string find, string text, string replace, string expected)
        {
            string pattern = PointDescriptionForm.splitField(find);
            string result = Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase)
                ? Regex.Replace(text, pattern, UtilityFunctions.GetDescriptionWithDirectPropUnit(replace), RegexOptions.IgnoreCase)
                : text;
            Assert.Equal(expected, result);
        }

        // CmdGridOffsetReport: angles counter-clockwise from east in plan, 0..360
        [Fact]
        public void GridOffsetReport_AngleFromEastCounterClockwise()
        {
            Func<double, double, double> deg = (x, y) => UtilityFunctions.Round(UtilityFunctions.InternalAngle2ReportingSystem(
                UtilityFunctions.gluePoint(), UtilityFunctions.XYZ2D(new XYZ(5, 5, 9), new XYZ(5 + x, 5 + y, 0)), UtilityFunctions.XYZ2DSecond()) * 180 / Math.PI, 2);
            Assert.Equal(new[] { 0.0, 90.0, 225.0, 270.0 }, new[] { deg(3, 0), deg(0, 2), deg(-1, -1), deg(0, -4) });
        }

        // CmdRawFileMonitor: each new line of the watched file becomes one pending point, once
        [Fact]
        public void RawFileMonitor_QueuesNewLinesOnce()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "101,1,2,3,Pipe Pt", "bad line", "102,4.5,5,6" });
            RevitMainApp.TSPoints = new List<revit::DRADATOR.ModelRev.LocationPointRev>();
            Ui.Run(() =>
            {
                using (var monitor = new MonitorSettings())
                {
                    monitor.ReadNewLines(file);
                    File.AppendAllLines(file, new[] { "103,7,8,9,Wall Pt" });
                    monitor.ReadNewLines(file);
                }
            });
            Assert.Equal(new[] { "101 (1, 2, 3) Pipe Pt", "102 (4.5, 5, 6) ", "103 (7, 8, 9) Wall Pt" },
                RevitMainApp.TSPoints.Select(p => $"{p.PointNumber} {p.Location} {p.PointDesc}"));
        }
    
        // CmdImportPts gets the point file's checked points in feet, converted from the unit shown;
        // CmdImportAutomatePts gets them in that unit (option 3, metres) and converts them itself
        [Fact]
        public void ImportOptions_ReadsCheckedPointsAndUnits()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "A12,1,2,3,Pipe Pt", "9,a,2,3", "7,10,0,-1", "8,1,1" });
            Document doc = ModelFile.Load(Program.Tests.Revit.RevitStartTests.Data("tower.json"));
            string sds2Marker = null;
            var options = Ui.Run(() =>
            {
                var form = new ImportOptions(doc, null, null);
                form.ReadFile(file);
                form.cbUnits.SelectedIndex = 2;
                form.cbAlign.SelectedIndex = 1;
                form.TakeOptions();
                sds2Marker = form.UsedList[1].Location.ToString();
                form.cbAlign.SelectedIndex = 0;
                form.TakeOptions();
                return form;
            });
            var p = options.UsedList[0];
            Assert.Equal(("A12", "Pipe Pt", 3), (p.PointString, p.PointDesc, options.existingOption));
            Assert.Equal(new XYZ(1 / 0.3048, 2 / 0.3048, 3 / 0.3048).ToString(), p.Location.ToString());
            // under SDS2 alignment a marker keeps its elevation -1; without it, -1 m is a point's elevation
            Assert.Equal(new XYZ(10 / 0.3048, 0, -1).ToString(), sds2Marker);
            Assert.Equal(new XYZ(10 / 0.3048, 0, -1 / 0.3048).ToString(), options.UsedList[1].Location.ToString());
            Assert.Equal("(1, 2, 3)", options.selected4Pts[0].Location.ToString());
        }
    
        // CmdExportPts: the picked points of the chosen types, in the chosen unit; its settings kept in the document
        [Fact]
        public void ExportPts_WritesChosenPointsAndKeepsSettings()
        {
            Document doc = ModelFile.Load(Program.Tests.Revit.RevitStartTests.Data("tower.json"));
            string dir = Path.Combine(Path.GetTempPath(), "revit-export");
            var export = new PointExporter(doc) { fileName = "tower", fileLocation = dir, pntType = 3, exportExtension = "csv" };
            export.UpdateForselectedAndCheckAllFilters(new List<Element> { doc.GetElement(new ElementId(1002)), doc.GetElement(new ElementId(1003)) },
                new List<string> { "Duct Pt" });
            Assert.True(export.SettingsSuccess());
            Assert.Equal(new[] { "2001,1.524,2.4384,0.9144,duct riser" }, File.ReadAllLines(Path.Combine(dir, "tower.csv")));

            using (var t = new Transaction(doc, "settings"))
            {
                t.Start();
                var writer = new revit::Support.ProjectParameterWriter(doc);
                writer.Set(revit::Support.ProjectParameterWriter.ExportLocationKey, TypeCode.String, "Site");
                writer.Save(doc);
                t.Commit();
            }
            var stored = new revit::Support.ProjectParameterWriter(doc);
            Assert.Equal("Site", stored.GetValue(revit::Support.ProjectParameterWriter.ExportLocationKey, TypeCode.String));
            Assert.Null(stored.GetValue(revit::Support.ProjectParameterWriter.PointFamilyName, TypeCode.String));
        }
    }
}
