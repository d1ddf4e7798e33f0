extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::DRADATOR.Model;
using acad::Hangers;
using acad::Stubs.AutoCAD;
using MepObjects;
using Program.Tests.Acad;
using Xunit;
using AcadApp = acad::Autodesk.AutoCAD.ApplicationServices.Application;

namespace Program.Tests.Acad.MepModel
{
    /// <summary>The MEP model: duct/pipe parts read from the add-ons' objects, runs chained from parts, the run jig.</summary>
    public class MepModelTests
    {
        /// <summary>The run jig with its frame drawn on request (AutoCAD draws it as the cursor moves).</summary>
        private sealed class RunJig : LocationPointJig
        {
            public RunJig(PipeHangerTable table) : base(table, MepSystemType.DUCT.ToString()) { }
            public void Draw() => WorldDraw(new acad::Autodesk.AutoCAD.GraphicsInterface.WorldDraw());
        }

        private static T Part<T>(double x1, double y1, double x2, double y2) where T : MepPart, new() =>
            new T { StartPoint = new Point3d(x1, y1, 0), EndPoint = new Point3d(x2, y2, 0) };

        private static DuctPart Duct(Document doc, double x1, double y1, double x2, double y2, string desc = "") =>
            new DuctPart(doc) { StartPoint = new Point3d(x1, y1, 0), EndPoint = new Point3d(x2, y2, 0), Desc_ = desc, StartWidth = 12, EndWidth = 12 };

        /// <summary>QuickPen straights give their ends and section (a round one its diameter, an unsized one the
        /// default size); fittings and parts shorter than the minimum length are not ducts.</summary>
        [Fact]
        public void DuctPartsReadFromQuickPenObjects()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var rect = Part<QPenDDEntityRectDuct>(0, 0, 120, 0);
                rect.Width = 12; rect.Height = 8;
                var round = Part<QPenDDEntityRndStr>(0, 0, 0, 60);
                round.Diameter = 10;
                var unsized = Part<QPenDDEntityRectDuct>(0, 0, 30, 0);
                var fitting = Part<QPenDDEntityRectDuct>(0, 0, 30, 0);
                fitting.Straight = false;

                var d = new DuctPart(doc);
                Assert.True(d.GetDuctPartFromEnt(AcadRun.Add(doc, rect), 6, 10));
                Assert.Equal((new Point3d(120, 0, 0), 12.0, 8.0, false), (d.EndPoint, d.StartWidth, d.EndHeight, d.RoundDuct));
                d = new DuctPart(doc);
                Assert.True(d.GetDuctPartFromEnt(AcadRun.Add(doc, round), 6, 10));
                Assert.Equal((10.0, 10.0, true), (d.StartWidth, d.StartHeight, d.RoundDuct));
                d = new DuctPart(doc);
                Assert.True(d.GetDuctPartFromEnt(AcadRun.Add(doc, unsized), 6, 10));
                Assert.Equal(6.0, d.StartWidth);
                Assert.False(new DuctPart(doc).GetDuctPartFromEnt(AcadRun.Add(doc, fitting), 6, 10));
                Assert.False(new DuctPart(doc).GetDuctPartFromEnt(AcadRun.Add(doc, unsized), 6, 40));
                Assert.False(new DuctPart(doc).GetDuctPartFromEnt(AcadRun.Add(doc, new Line(Point3d.Origin, new Point3d(50, 0, 0))), 6, 10));
            });
        }

        /// <summary>CADmep items: the object info's description picks the shape (elbows are no ducts), its size
        /// text the section ("12x8 Duct, 12x8 Duct": 12 by 8); without the LISP query nothing is read.</summary>
        [Fact]
        public void CadmepItemsTakeShapeAndSizeFromTheirObjectInfo()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var infos = new Dictionary<long, string[]>();
                ObjectId Item(string desc, string size)
                {
                    ObjectId id = AcadRun.Add(doc, Part<Maps_Solid>(0, 0, 0, 100));
                    infos[id.Handle.Value] = new[] { "7", "2", desc, size, "", "SA", "", "120" };
                    return id;
                }
                ObjectId straight = Item("Straight", "12x8 Duct, 12x8 Duct"), spiral = Item("Spiral Pipe", "Dia 14, Dia 14"), elbow = Item("Elbow", "12x8 Duct, 12x8 Duct");
                Assert.False(new DuctPart(doc).GetDuctPartFromEnt(straight, 6, 10));
                AcadApp.LispFunctions["GTPS_GetObjInfo"] = rb =>
                    new ResultBuffer(infos[((ObjectId)rb.AsArray()[1].Value).Handle.Value].Select(s => new TypedValue(5005, s)).ToArray());
                try
                {
                    var d = new DuctPart(doc);
                    Assert.True(d.GetDuctPartFromEnt(straight, 6, 10));
                    Assert.Equal((12.0, 8.0, false, "120"), (d.StartWidth, d.StartHeight, d.RoundDuct, d.Elev_));
                    d = new DuctPart(doc);
                    Assert.True(d.GetDuctPartFromEnt(spiral, 6, 10));
                    Assert.True(d.RoundDuct);
                    Assert.False(new DuctPart(doc).GetDuctPartFromEnt(elbow, 6, 10));
                    // As a hanger, a "Straight" item is duct; any other description is a hanger label.
                    Assert.False(new DuctPart(doc).GetHangerPartFromEnt(straight));
                    d = new DuctPart(doc);
                    Assert.True(d.GetHangerPartFromEnt(elbow));
                    Assert.Equal("Elbow", d.Desc_);
                }
                finally
                {
                    AcadApp.LispFunctions.Remove("GTPS_GetObjInfo");
                }
            });
        }

        /// <summary>Hangers: a block whose CATEGORY is HANGER is labelled "size description"; plain points are
        /// location points unless they belong to a CADPIPE part; QuickPen rods are labelled from their filed texts.</summary>
        [Fact]
        public void HangerPartsReadFromBlocksPointsAndQuickPenRods()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                ObjectId hanger, other;
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite);
                    var def = new BlockTableRecord { Name = "HGR" };
                    bt.Add(def);
                    var space = (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite);
                    BlockReference Ref(params string[] tagText)
                    {
                        var br = new BlockReference(Point3d.Origin, def.ObjectId);
                        space.AppendEntity(br);
                        for (int i = 0; i < tagText.Length; i += 2) br.AttributeCollection.AppendAttribute(new AttributeReference { Tag = tagText[i], TextString = tagText[i + 1] });
                        return br;
                    }
                    hanger = Ref("category", "Hanger", "DESCRIPTION", "Clevis", "SIZE", "3/8\"").ObjectId;
                    other = Ref("CATEGORY", "VALVE").ObjectId;
                    t.Commit();
                }
                var d = new DuctPart(doc);
                Assert.True(d.GetHangerPartFromEnt(hanger));
                Assert.Equal("3/8\" Clevis", d.Desc_);
                Assert.False(new DuctPart(doc).GetHangerPartFromEnt(other));

                d = new DuctPart(doc);
                Assert.True(d.GetHangerPartFromEnt(AcadRun.Add(doc, new DBPoint(new Point3d(4, 5, 6)))));
                Assert.Equal(("Location Point", new Point3d(4, 5, 6), new Point3d(4, 5, 6)), (d.Desc_, d.StartPoint, d.EndPoint));
                var child = new DBPoint(Point3d.Origin) { XData = new ResultBuffer(new TypedValue(1001, "CADPIPE_PIPE_FIT_CHILD"), new TypedValue(1000, "x")) };
                Assert.False(new DuctPart(doc).GetHangerPartFromEnt(AcadRun.Add(doc, child)));

                var rod = new QPen_PD_Entity();
                rod.FiledStrings.AddRange(new[] { "Pipe", "", "", "", "ROD_HANGER", "" });
                rod.FiledDoubles.AddRange(new[] { 0, 0.375 });
                d = new DuctPart(doc);
                Assert.True(d.GetHangerPartFromEnt(AcadRun.Add(doc, rod)));
                Assert.Equal("ROD_HANGER 0.375in", d.Desc_);
            });
        }

        /// <summary>Pipes: an AutoCAD MEP pipe gives its ends and outside diameter; a QuickPen pipe its drawn
        /// diameter, layer and system.</summary>
        [Fact]
        public void PipePartsReadTheirSizeFromTheObject()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var p = new PipePart(doc);
                var pipe = new Aecb_Pipe { StartPoint = Point3d.Origin, EndPoint = new Point3d(50, 0, 0), OutsideDiameter = 4.5 };
                AcadRun.Add(doc, pipe);
                Assert.True(p.GetSize(pipe, doc));
                Assert.Equal((4.5, "4.5", new Point3d(50, 0, 0)), (p.OuterDiameter, p.Description, p.EndPoint));

                var qp = new QPen_PD_Entity { SizeText = "4\"", SystemCode = "HW" };
                ObjectId id = AcadRun.Add(doc, qp);
                p = new PipePart(doc);
                Assert.True(p.GetSize(qp, doc));
                Assert.Equal((0.0, "4\"", "HW", "0"), (p.OuterDiameter, p.Description, p.Tooltip, p.Layer));
            });
        }

        /// <summary>A run of an L of two ducts (or of two in line) starts and ends at its free ends and is stacked in chain order; a
        /// part meeting its end on the run's line connects (a liner marks the run lined), one across it does not.</summary>
        [Fact]
        public void DuctRunsChainTheirParts()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                DuctPart a = Duct(doc, 0, 0, 10, 0), b = Duct(doc, 10, 0, 10, 10);
                var run = new DuctRun();
                run.DuctSections_.AddRange(new[] { b, a });
                run.SetStartEndPts();
                Assert.Equal((new Point3d(0, 0, 0), new Point3d(10, 10, 0)), (run.StartPt, run.EndPt));
                run.StackDuctsInRun();
                Assert.Equal(new[] { a, b }, run.DuctSections_);

                Assert.False(run.IsConnected(Duct(doc, 10, 10, 20, 10)));
                Assert.True(run.IsConnected(Duct(doc, 10, 10, 10, 20, "Duct Liner")));
                Assert.True(run.LinerPresent);

                // Two parts in line: their shared joint cancels out.
                var straight = new DuctRun();
                straight.DuctSections_.AddRange(new[] { Duct(doc, 10, 0, 20, 0), Duct(doc, 0, 0, 10, 0) });
                straight.SetStartEndPts();
                Assert.Equal((new Point3d(0, 0, 0), new Point3d(20, 0, 0)), (straight.StartPt, straight.EndPt));
            });
        }

        /// <summary>Pipe parts closer than the gap chain into one run from its free start to its free end.</summary>
        [Fact]
        public void PipeRunsChainPartsWithinTheGap()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                PipePart P(double x1, double y1, double x2, double y2) => new PipePart(doc) { StartPoint = new Point3d(x1, y1, 0), EndPoint = new Point3d(x2, y2, 0) };
                var run = new PipeRun { PartGap = 1 };
                PipePart a = P(0, 0, 10, 0), b = P(10.5, 0, 10.5, 20);
                run.PipeSections_.AddRange(new[] { b, a });
                run.SetStartEndPts();
                Assert.Equal((new Point3d(0, 0, 0), new Point3d(10.5, 20, 0)), (run.StartPt, run.EndPt));
                run.StackPipesInRun();
                Assert.Equal(new[] { a, b }, run.PipeSections_);
            });
        }

        /// <summary>The run jig: corners A and B give the width and the run's start midway; dragging the end
        /// lays duct hangers at the spacing of the clevis table row for the duct's height.</summary>
        [Fact]
        public void LocationPointJigLaysHangersAtTheTableSpacing()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                var table = new PipeHangerTable(PipeShapeKind.Clevis);
                table.Rows.Add(18.0, 26, 1, 0.25, false, 120, "A", "R");
                table.Rows.Add(30.0, 24, 1, 0.25, false, 30, "B", "R");
                var jig = new RunJig(table) { DuctHeight = 20 };
                HostScript.Lines = new Queue<string>(new[] { "0,-10,0", "0,10,0" });
                for (int i = 0; i < 2; i++)
                {
                    jig.PromptCounter = i;
                    doc.Editor.Drag(jig);
                }
                Assert.Equal((20.0, Point3d.Origin), (jig._ductRun.Width, jig._ductRun.StartPt));
                jig._ductRun.CtrlPoint = new Point3d(100, 0, 0);
                jig.PromptCounter = 2;
                jig.Draw();
                // Duct height 20 > 18: the 30 row, spacing 30; the first hanger on the start (joint offset override 0).
                Assert.Equal(new[] { 0.0, 30, 60, 90 }, jig.HangerPts.Cast<Point3d>().Select(p => p.X));
                Assert.Equal(30, jig.DuctHanger.Depth);
                Assert.Null(new PipeHangerTable(PipeShapeKind.Riser).getHangerByDuctSize(10));
            });
        }
    }
}
