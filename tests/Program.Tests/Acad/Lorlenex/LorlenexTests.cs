extern alias acad;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Hangers;
using Xunit;
using DataLib = acad::VALRELIO.DataLib;
using GTPSCommands = acad::BraneVo.GTPSCommands;

namespace Program.Tests.Acad.Lorlenex
{
    public class LorlenexTests
    {
        private static readonly string DataFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LorlenexTests).Assembly.CodeBase).LocalPath), "Data", "Acad", "DataLib.xml");

        [Fact]
        public void CommandsStopAtTheirLicenceCheck()
        {
            string output = Acad.AcadRun.Host(File.ReadAllLines(Path.Combine(Acad.StartTests.RepoRoot(), "examples", "acad", "lorlenex.scr")));
            string registered = output.Split('\n').Single(l => l.StartsWith("Registered "));
            foreach (string name in new[] { "LORLENEX_ExcelList", "LORLENEX_ItemInfo", "LORLENEX_FindAndReplace2", "LORLENEX_FindAndReplace" })
                Assert.Contains(" " + name + ",", registered + ",");
            Assert.Equal(4, output.Substring(output.IndexOf("Command: ")).Split(new[] { "licence (Licensed): License could not be found." }, StringSplitOptions.None).Length - 1);
            Assert.EndsWith("Entities:", output.TrimEnd());
        }

        private static ObjectId Marker(Document doc, string desc)
        {
            using (Transaction t = doc.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite);
                if (!bt.Has("TAG"))
                {
                    var def = new BlockTableRecord { Name = "TAG" };
                    bt.Add(def);
                    t.AddNewlyCreatedDBObject(def, true);
                    var ad = new AttributeDefinition(Point3d.Origin, "", "DESC", "", ObjectId.Null);
                    def.AppendEntity(ad);
                    t.AddNewlyCreatedDBObject(ad, true);
                }
                t.Commit();
            }
            var s = new Scale3d(1);
            Assert.Equal(acad::Autodesk.AutoCAD.Runtime.ErrorStatus.OK, BlockInserter.InsertWithAttributes(doc, "TAG", Point3d.Origin, s, 0, "", "DESC", desc));
            using (Transaction t = doc.TransactionManager.StartTransaction())
                return ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>().Last();
        }

        private static string Desc(Document doc, ObjectId id)
        {
            using (Transaction t = doc.TransactionManager.StartTransaction())
            {
                var br = (BlockReference)t.GetObject(id, OpenMode.ForRead);
                return ((AttributeReference)t.GetObject(br.AttributeCollection.Cast<ObjectId>().Single(), OpenMode.ForRead)).TextString;
            }
        }

        /// <summary>LORLENEX_FindAndReplace2 behind its check: the data library's rows replace text in the markers' DESC
        /// attributes, literally (A.B does not match AXB) and ignoring case.</summary>
        [Fact]
        public void FindAndReplaceRewritesDescAttributes()
        {
            AcadRun(doc =>
            {
                DataLib.FilePath = DataFile;
                ObjectId[] ids = { Marker(doc, "pipe 1"), Marker(doc, "A.B"), Marker(doc, "AXB") };
                var rows = DataLib.GetCurrent().FindReplaceTable.Rows;
                var map = new Hashtable { { rows[0]["Find"], rows[0]["Replace"] }, { rows[1]["Find"], rows[1]["Replace"] } };
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[] { "> click OK" });
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, x => { });
                typeof(GTPSCommands).GetMethod("PerformFindAndReplace", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new GTPSCommands(), new object[] { map });
                global::Stubs.Hosts.DialogDriver.Detach();
                Assert.Equal(new[] { "DUCT 1", "X", "AXB" }, ids.Select(id => Desc(doc, id)));
                Assert.Empty(acad::Stubs.AutoCAD.HostScript.Lines);
            });
        }

        /// <summary>GetOffsetPtSelection: each point type of the offset table is offered once; the chosen type gives its first row.</summary>
        [Fact]
        public void OffsetSelectionOffersEachTypeOnce()
        {
            AcadRun(doc =>
            {
                DataLib.FilePath = DataFile;
                acad::Stubs.AutoCAD.HostScript.Lines = new Queue<string>(new[] { "> listBox1=BOTTOM", "> click buttonOK" });
                global::Stubs.Hosts.DialogDriver.Attach(acad::Stubs.AutoCAD.HostScript.Lines, x => { });
                System.Data.DataTable table = null;
                List<int> chosen = GTPSCommands.GetOffsetPtSelection(ref table);
                global::Stubs.Hosts.DialogDriver.Detach();
                Assert.Equal(3, table.Rows.Count);
                Assert.Equal(new[] { 1 }, chosen);
            });
        }

        private static void AcadRun(Action<Document> test) => Acad.AcadRun.OnUiThread(() => test(Acad.AcadRun.NewDocument()));
    }
}
