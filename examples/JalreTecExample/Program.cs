// Example: the JalreTec library used as the add-ins use it. It reads points from a CSV file,
// writes a Hilti project (.hpl30) and a HeXML file from them, shifts a .pts point cloud by the
// first point, and prints each file it wrote; given a cloud data file, it lists the hubs and projects
// of the local cloud stand-in (stubs/Web) through Bim360Browser.
// Usage: JalreTecExample.exe <points.csv> <cloud.pts> <output folder> [cloud.json]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using JalreTec;
using SharedUtils;
using static JalreTec.HeXMLSupp;

namespace JalreTecExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: JalreTecExample.exe <points.csv> <cloud.pts> <output folder> [cloud.json]");
                return 2;
            }
            string outDir = Directory.CreateDirectory(args[2]).FullName;

            List<PointRec> points = ReadPoints(args[0]);
            Console.WriteLine("Read " + points.Count + " points from " + args[0]);

            bool ok = WriteHiltiProject(points, Path.Combine(outDir, "points.hpl30"))
                && WriteHeXml(points, Path.Combine(outDir, "points.xml"))
                && ShiftPointCloud(args[1], Path.Combine(outDir, "shifted.pts"), points[0])
                && (args.Length < 4 || ListCloud(args[3]));
            return ok ? 0 : 1;
        }

        // One point a line after the header: Name,X,Y,Z,Description,Type,Layer,Role
        static List<PointRec> ReadPoints(string csvFile)
        {
            return File.ReadAllLines(csvFile).Skip(1).Where(l => l.Trim().Length > 0).Select(line =>
            {
                List<string> f = CsvUtils.parse(line);
                return new PointRec
                {
                    Pointstring = f[0],
                    X = double.Parse(f[1], CultureInfo.InvariantCulture),
                    Y = double.Parse(f[2], CultureInfo.InvariantCulture),
                    Z = double.Parse(f[3], CultureInfo.InvariantCulture),
                    Description = f[4],
                    PType = f[5],
                    Layer = f[6],
                    Role = f[7],
                };
            }).ToList();
        }

        static bool WriteHiltiProject(List<PointRec> points, string file)
        {
            File.Delete(file);
            // The options file ships beside the library, where the add-ins look for it.
            string options = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "HiltiOptions.xml");
            var result = HiltiUtils.WriteHpl30(file, points, new Maybe<FileInfo>(), jobName => new Maybe<string>(jobName), options, null);
            return result.Match(
                written => written.Match(f =>
                {
                    Console.WriteLine("Wrote " + f.FullName);
                    foreach (string entry in Zip.getFilesInZip(f.FullName).Where(e => e.EndsWith(".xml")))
                    {
                        Console.WriteLine("  " + entry);
                        var xml = new XmlDocument();
                        xml.Load(Zip.getFileFromZip(f.FullName, entry).FullName);
                        foreach (XmlNode p in xml.SelectNodes("//LayoutPoint|//ControlPoint"))
                        {
                            XmlNode loc = p.SelectSingleNode("Location");
                            Console.WriteLine("    " + p.Name + " " + p.Attributes["Name"].Value + " layer " + p.Attributes["Layer"].Value
                                + " E " + loc.Attributes["E"].Value + " N " + loc.Attributes["N"].Value + " H " + loc.Attributes["H"].Value);
                        }
                    }
                    return true;
                }, () => { Console.WriteLine("Hilti export cancelled"); return false; }),
                exc => { Console.WriteLine("Hilti export failed: " + exc.Message); return false; });
        }

        static bool WriteHeXml(List<PointRec> points, string file)
        {
            File.Delete(file);
            string written = HeXMLSupp.writeXML(file, points, false, 3);
            Console.WriteLine(written.StartsWith("Error:") ? written : "Wrote " + written + Environment.NewLine + File.ReadAllText(written));
            return !written.StartsWith("Error:");
        }

        static bool ShiftPointCloud(string ptsFile, string file, PointRec origin)
        {
            bool ok = PCloud.TransformPtsFile(ptsFile, file, (decimal)origin.X, (decimal)origin.Y, (decimal)origin.Z);
            Console.WriteLine(ok ? "Wrote " + Path.GetFullPath(file) + " (shifted by " + origin.Pointstring + ")" + Environment.NewLine + File.ReadAllText(file)
                                 : "Could not shift " + ptsFile);
            return ok;
        }

        // The cloud browser on the local stand-in (stubs/Web CloudServer), reached through JALRETEC_CLOUD_HOST.
        static bool ListCloud(string cloudJson)
        {
            using (var cloud = new Stubs.Web.CloudServer(cloudJson, "example-token"))
            {
                Environment.SetEnvironmentVariable("JALRETEC_CLOUD_HOST", cloud.BaseUrl);
                var browser = new Bim360Browser();
                browser.Setup(() => "example-token", () => "example");
                foreach (var hub in browser.GetAccounts().Match(n => n, e => throw e))
                {
                    var account = hub.Match(a => a, p => p.Item1, i => i.Item1);
                    Console.WriteLine("hub " + account.Name + " (" + account.Id + ")");
                    foreach (var node in browser.GetProjects(account).Match(n => n, e => throw e))
                        Console.WriteLine("  project " + node.Match(a => "", p => p.Item2.Name, i => i.Item2.Name));
                }
            }
            return true;
        }
    }
}
