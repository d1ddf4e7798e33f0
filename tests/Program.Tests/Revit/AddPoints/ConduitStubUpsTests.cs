extern alias revit;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.DB.Plumbing;
using revit::PelviDex;
using revit::Support;
using Xunit;

namespace Program.Tests.Revit.AddPoints
{
    /// <summary>CmdConduitStubUps behind its licence check: the options form and the points along a run.</summary>
    public class ConduitStubUpsTests
    {
        /// <summary>Calls a helper of the add-in's internal RevitConstants.</summary>
        internal static object Helper(string name, params object[] args) =>
            typeof(RevitMainApp).Assembly.GetType("Support.RevitConstants").GetMethod(name).Invoke(null, args);

        [Fact]
        public void OptionsForm_ShowsLastChoicesAndHandsThemBack()
        {
            var choices = Ui.Run(() =>
            {
                var form = new ConduitPointOptions
                {
                    Title = "Electrical Pt",
                    ActionOpts = new List<string> { "Along Run", "Top/Start", "Bottom/End", "Both T/S B/E", "Clash/Intersections" },
                    DirectionOpts = new List<string> { "All", "Horizontal", "Vertical" },
                    UserPrefsProject = 1, LevelPrefsUser = 3, LevelPrefsRevit = 2, ActiveDocPrefs = 1, ActiveViewPrefs = false, TextFootagePrefs = 5, TextTitle = true,
                };
                form.Shown += (s, e) => form.BeginInvoke((MethodInvoker)(() => ((Button)form.AcceptButton).PerformClick()));
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                return (form.intListSource, form.intLocation, form.intDirectionOpt1, form.intOption1, form.intTextFootage, form.bAppendDia, form.sTextMult, form.intPromptStart);
            });
            // whole model and not by type is "all" (3)
            Assert.Equal((1, 3, 2, 3, 5, true, "Electrical Pt", 1), choices);
        }

        [Fact]
        public void PointsAlongRun_EverySpacingBetweenTheOffsets()
        {
            var run = new LocationCurve(Line.CreateBound(new XYZ(0, 0, 0), new XYZ(0, 0, 10)));
            var args = new object[] { run, 4, new List<XYZ>(), 1.0, 2.0 };
            Helper("PointsAlongLine", args);
            Assert.Equal(new[] { 2.0, 6.0 }, ((List<XYZ>)args[2]).Select(p => p.Z));     // from 2 up, to 9 at most
            Assert.Equal(90.0, (double)Helper("AngleBetween2Line", new XYZ(0, 0, 0), new XYZ(0, 0, 10)), 9);
            Assert.Equal(45.0, (double)Helper("AngleBetween2Line", new XYZ(0, 0, 0), new XYZ(3, 4, 5)), 9);
        }

        /// <summary>The stub-up commands' Vertical choice: a run's slope, wherever it stands, decides.</summary>
        [Fact]
        public void PipeFilter_VerticalKeepsRunsSteeperThan85Degrees()
        {
            var doc = new Document("filter");
            var vertical = new revit::PelviDex.Utils.PipeFilter(-1, 85);
            using (var t = new Transaction(doc, "pipes"))
            {
                t.Start();
                Pipe Run(XYZ a, XYZ b)
                {
                    Pipe p = Pipe.Create(doc, ElementId.InvalidElementId, ElementId.InvalidElementId, ElementId.InvalidElementId, a, b);
                    p.Category = new Category(BuiltInCategory.OST_PipeCurves, "Pipes");
                    return p;
                }
                Assert.True(vertical.AllowElement(Run(new XYZ(40, 0, 0), new XYZ(40, 0, 10))));
                Assert.False(vertical.AllowElement(Run(new XYZ(40, 0, 0), new XYZ(50, 0, 0))));
                t.Commit();
            }
        }
    }
}
