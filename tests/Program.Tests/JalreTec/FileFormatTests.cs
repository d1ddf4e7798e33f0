using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using JalreTec;
using Xunit;
using static JalreTec.HeXMLSupp;

namespace Program.Tests.JalreTec
{
    public class FileFormatTests
    {
        static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void Pts_ShiftsFirstThreeFieldsAndCopiesOtherLines()
        {
            var dir = NewDir();
            var input = Path.Combine(dir, "in.pts");
            File.WriteAllLines(input, new[] { "2", "1000.125 2000.5 10 7 255 0 0", "x 1 2", " 1 2 3" });
            Assert.True(PCloud.TransformPtsFile(input, Path.Combine(dir, "out.pts"), 1000m, 2000m, 10m));
            Assert.Equal(new[] { "2", "0.125 0.5 0 7 255 0 0", "x 1 2", " 1 2 3" }, File.ReadAllLines(Path.Combine(dir, "out.pts")));
            Assert.False(PCloud.TransformPtsFile(Path.Combine(dir, "missing.pts"), Path.Combine(dir, "out2.pts"), 0, 0, 0));
        }

        static List<PointRec> HeXmlPoints()
        {
            return new List<PointRec>
            {
                new PointRec { Pointstring = "1", Description = "corner", PType = "ControlPoint", Role = "Monument", X = 10, Y = 20, Z = 3 },
                new PointRec { Pointstring = "2", Description = "sleeve", PType = "Sleeve", Role = "as built", X = 11, Y = 21, Z = 4 },
            };
        }

        [Theory]
        [InlineData(3, "Metric", "meter")]
        [InlineData(1, "Imperial", "foot")]
        [InlineData(2, "Imperial", "inch")]
        [InlineData(4, "Imperial", "USSurveyFoot")]
        public void HeXml_WritesPointsInUnit(int uom, string unitElement, string linearUnit)
        {
            var file = Path.Combine(NewDir(), "out.xml");
            Assert.Equal(file, HeXMLSupp.writeXML(file, HeXmlPoints(), false, uom));

            var x = new XmlDocument();
            x.Load(file);
            var units = x.GetElementsByTagName("Units")[0].ChildNodes.Cast<XmlElement>().ToList();
            Assert.Equal(unitElement, Assert.Single(units).LocalName);
            Assert.Equal(linearUnit, units[0].GetAttribute("linearUnit"));

            var cg = x.GetElementsByTagName("CgPoint").Cast<XmlElement>().ToList();
            Assert.Equal(new[] { "1", "2" }, cg.Select(e => e.GetAttribute("name")));
            Assert.Equal(new[] { "control point", "measured" }, cg.Select(e => e.GetAttribute("role")));
            Assert.Equal("20 10 3", cg[0].InnerText);
            var codes = x.GetElementsByTagName("PointCode").Cast<XmlElement>().ToList();
            Assert.Equal(new[] { "corner", "sleeve" }, codes.Select(e => e.GetAttribute("code")));
            Assert.Equal(new[] { "ControlPoint", "Sleeve" }, codes.Select(e => e.GetAttribute("codeGroup")));
        }

        [Fact]
        public void HeXml_RemovesSectionOnRequest_AndReportsErrorForExistingFile()
        {
            var file = Path.Combine(NewDir(), "out.xml");
            Assert.Equal(file, HeXMLSupp.writeXML(file, HeXmlPoints(), true, 3));
            var x = new XmlDocument();
            x.Load(file);
            Assert.Equal(0, x.GetElementsByTagName("HexagonLandXML").Count);
            Assert.Equal(2, x.GetElementsByTagName("CgPoint").Count);

            Assert.StartsWith("Error:", HeXMLSupp.writeXML(file, HeXmlPoints(), false, 3));
        }

        [Fact]
        public void Zip_FolderRoundTrip()
        {
            var src = NewDir();
            Directory.CreateDirectory(Path.Combine(src, "Jobs", "A"));
            File.WriteAllText(Path.Combine(src, "top.xml"), "top");
            File.WriteAllText(Path.Combine(src, "Jobs", "A", "Job.xml"), "job");
            var zip = Path.Combine(NewDir(), "p.zip");
            Zip.ZipFolderAs(src, zip);

            Assert.Equal(new[] { "Jobs/", "Jobs/A/", "Jobs/A/Job.xml", "top.xml" }, Zip.getFilesInZip(zip));
            Assert.Equal("job", File.ReadAllText(Zip.getFileFromZip(zip, "Jobs/A/Job.xml").FullName));
            Assert.Null(Zip.getFileFromZip(zip, "missing.xml"));
        }
    }
}
