using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using JalreTec;
using SharedUtils;
using Xunit;
using static JalreTec.HeXMLSupp;

namespace Program.Tests.JalreTec
{
    public class HiltiProjectTests
    {
        // The options file shipped with the library, where the add-ins look for it.
        static readonly string Options = Path.Combine(Path.GetDirectoryName(typeof(HiltiUtils).Assembly.Location), "HiltiOptions.xml");

        static PointRec Pt(string name, string type, string layer, double x, double y, double z)
        {
            return new PointRec { Pointstring = name, PType = type, Layer = layer, X = x, Y = y, Z = z };
        }

        static XmlDocument Entry(string project, string entry)
        {
            var x = new XmlDocument();
            x.Load(Zip.getFileFromZip(project, entry).FullName);
            return x;
        }

        static List<string> Attr(XmlDocument x, string xpath, string attr)
        {
            return x.SelectNodes(xpath).Cast<XmlElement>().Select(e => e.GetAttribute(attr)).ToList();
        }

        static string Text(XmlDocument x, string xpath)
        {
            return x.SelectSingleNode(xpath).InnerText;
        }

        static Exception Error(Union2<Maybe<FileInfo>, Exception> r)
        {
            return r.Match(f => null, e => e);
        }

        static string NewProject(out string dir)
        {
            dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var file = Path.Combine(dir, "site.hpl30");
            var points = new List<PointRec> { Pt("CP1", "ControlPoint", "Survey", 0, 0, 0), Pt("P1", "Sleeve", "L1", 1, 2, 3), Pt("P2", "Sleeve", " ", 4, 5, 6), Pt("B1", "NONE", "Survey", 9, 9, 9) };
            string suggested = null;
            var r = Ui.Run(() => HiltiUtils.WriteHpl30(file, points, new Maybe<FileInfo>(), s => { suggested = s; return new Maybe<string>("Job A"); }, Options, null));
            Assert.Null(Error(r));
            Assert.Equal("site", suggested);
            return file;
        }

        [Fact]
        public void WriteHpl30_ThenUpdateHpl30_MergesIntoTheProject()
        {
            var file = NewProject(out var dir);

            Assert.Equal(new[] { "Jobs/", "Jobs/Job A/", "ControlPointsDataBase.xml", "Jobs/Job A/Job.xml", "Jobs/Job A/Metadata.xml", "Metadata.xml" }, Zip.getFilesInZip(file));
            var job = Entry(file, "Jobs/Job A/Job.xml");
            Assert.Equal(new[] { "P1", "P2" }, Attr(job, "//LayoutPoint", "Name"));
            Assert.Equal(new[] { "L1", "APL" }, Attr(job, "//LayoutPoint", "Layer"));
            Assert.Equal(new[] { "Hilti_Default", "L1", "APL" }, Attr(job, "//Layer", "Name"));
            var ctrl = Entry(file, "ControlPointsDataBase.xml");
            Assert.Equal(new[] { "CP1", "B1" }, Attr(ctrl, "//ControlPoint", "Name"));
            Assert.Equal("ControlPoint", Text(ctrl, "//ControlPoint/PointType"));
            Assert.Equal("3", Text(Entry(file, "Jobs/Job A/Metadata.xml"), "//JobLayerCount"));
            Assert.Equal("2", Text(Entry(file, "Metadata.xml"), "//ProjectCtrlPointCount"));

            // P1 moves, P3 is new on a new layer, CP2 is a new control point.
            var update = new List<PointRec> { Pt("P1", "Sleeve", "L1", 7, 8, 9), Pt("P3", "Sleeve", "L2", 1, 1, 1), Pt("CP2", "control point", "Survey", 5, 5, 5) };
            List<string> offered = null;
            var r = Ui.Run(() => HiltiUtils.UpdateHpl30(file, update, new Maybe<FileInfo>(), jobs => { offered = jobs; return new Maybe<string>("Job A"); }, Options));
            Assert.Null(Error(r));
            Assert.Equal(new[] { "Job A" }, offered);

            job = Entry(file, "Jobs/Job A/Job.xml");
            Assert.Equal(new[] { "P1", "P2", "P3" }, Attr(job, "//LayoutPoint", "Name"));
            Assert.Equal("7", job.SelectSingleNode("//LayoutPoint[@Name='P1']/Location").Attributes["E"].Value);
            Assert.Equal(new[] { "Hilti_Default", "L1", "APL", "L2" }, Attr(job, "//Layer", "Name"));
            var jobMeta = Entry(file, "Jobs/Job A/Metadata.xml");
            Assert.Equal("3", Text(jobMeta, "//JobLayoutPointCount"));
            Assert.Equal("4", Text(jobMeta, "//JobLayerCount"));
            Assert.Equal(new[] { "CP1", "B1", "CP2" }, Attr(Entry(file, "ControlPointsDataBase.xml"), "//ControlPoint", "Name"));
            var meta = Entry(file, "Metadata.xml");
            Assert.Equal("3", Text(meta, "//ProjectCtrlPointCount"));
            Assert.Equal("1", Text(meta, "//ProjectJobCount"));
            // The backup of the old project is gone once the new one is written.
            Assert.Equal(new[] { file }, Directory.GetFiles(dir));
        }

        [Fact]
        public void UpdateHpl30_NewJobIsAddedBesideTheOld()
        {
            var file = NewProject(out var dir);
            var r = Ui.Run(() => HiltiUtils.UpdateHpl30(file, new List<PointRec> { Pt("Q1", "Sleeve", "L1", 1, 1, 1) }, new Maybe<FileInfo>(), jobs => new Maybe<string>("Job B"), Options));
            Assert.Null(Error(r));
            Assert.Equal(new[] { "Q1" }, Attr(Entry(file, "Jobs/Job B/Job.xml"), "//LayoutPoint", "Name"));
            Assert.Equal(new[] { "P1", "P2" }, Attr(Entry(file, "Jobs/Job A/Job.xml"), "//LayoutPoint", "Name"));
            Assert.Equal("2", Text(Entry(file, "Metadata.xml"), "//ProjectJobCount"));
        }

        [Fact]
        public void UpdateHpl30_PointBesideANamedOneKeepsBoth()
        {
            var file = NewProject(out var dir);
            // P9 stands where P1 stands, on its layer: P1 keeps its node and P9 gets a new one.
            var update = new List<PointRec> { Pt("P1", "Sleeve", "L1", 1, 2, 3), Pt("P9", "Sleeve", "L1", 1, 2, 3) };
            var r = Ui.Run(() => HiltiUtils.UpdateHpl30(file, update, new Maybe<FileInfo>(), jobs => new Maybe<string>("Job A"), Options));
            Assert.Null(Error(r));
            Assert.Equal(new[] { "P1", "P2", "P9" }, Attr(Entry(file, "Jobs/Job A/Job.xml"), "//LayoutPoint", "Name"));
        }

        [Fact]
        public void NoJobChosen_IsAnErrorAndLeavesFilesAlone()
        {
            var file = NewProject(out var dir);
            var before = File.ReadAllBytes(file);
            var r = Ui.Run(() => HiltiUtils.UpdateHpl30(file, new List<PointRec> { Pt("Q1", "Sleeve", "L1", 1, 1, 1) }, new Maybe<FileInfo>(), jobs => new Maybe<string>(), Options));
            Assert.IsType<OperationCanceledException>(Error(r));
            Assert.Equal(before, File.ReadAllBytes(file));
            Assert.Equal(new[] { file }, Directory.GetFiles(dir));

            var other = Path.Combine(dir, "other.hpl30");
            r = Ui.Run(() => HiltiUtils.WriteHpl30(other, new List<PointRec>(), new Maybe<FileInfo>(), s => new Maybe<string>(), Options, null));
            Assert.IsType<OperationCanceledException>(Error(r));
            Assert.False(File.Exists(other));
        }

        [Fact]
        public void ReadOptions_FileOverridesDefaults()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<options><layerName>Site</layerName><jobsDirName></jobsDirName><unknown>1</unknown></options>");
            var o = HiltiOptions.ReadOptions(file);
            Assert.Equal(new[] { "Site", "", "Job.xml" }, new[] { o.layerName, o.jobsDirName, o.jobFilename });
            Assert.Equal("APL", HiltiOptions.ReadOptions(file + ".missing").layerName);
        }

        [Fact]
        public void UpdateHpl30_FailedZipKeepsTheOldProject()
        {
            var file = NewProject(out var dir);
            var before = File.ReadAllBytes(file);
            // The thumbnail step leaves a link to nothing in the job folder, so zipping the new
            // project fails after the old one was moved aside.
            Func<string, uint, uint, bool> brokenThumbnail = (path, w, h) =>
            {
                System.Diagnostics.Process.Start("ln", "-s /nonexistent \"" + path + "\"").WaitForExit();
                return true;
            };
            var r = Ui.Run(() => HiltiUtils.UpdateHpl30(file, new List<PointRec>(), new Maybe<FileInfo>(), jobs => new Maybe<string>("Job B"), Options, brokenThumbnail));
            Assert.IsType<FileNotFoundException>(Error(r));
            Assert.Equal(before, File.ReadAllBytes(file));
            Assert.Equal(new[] { file }, Directory.GetFiles(dir));
        }
    }
}
