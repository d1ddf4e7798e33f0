using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Singletons;
using Autodesk.Navisworks.Api;
using Stubs.Hosts;
using Xunit;

namespace Program.Tests.Navis
{
    public class PointManagerTests
    {
        private static readonly string Model = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Navis", "site.nwf");

        private static string RunHost(string model, params string[] script)
        {
            string scriptFile = Path.GetTempFileName();
            File.WriteAllLines(scriptFile, script);
            StringWriter output = new StringWriter();
            int rc = Ui.Run(() => NavisHost.Run(new[] { typeof(MainForm).Assembly.Location, model, scriptFile }, output));
            File.Delete(scriptFile);
            return rc + "\n" + output;
        }

        [Fact]
        public void HostStartsPointManagerOnThePointsModelAndEachDialogOpensAndCloses()
        {
            string[] dialogs = { "Point lists...", "Edit points...", "Filter...", "Tree...", "Data...", "Properties..." };
            string output = RunHost(Model, new[] { "> lbPoints=P-002" }.Concat(dialogs.SelectMany(d => new[] { "> click " + d, "> close" })).Concat(new[] { "> click Close" }).ToArray());
            // Each dialog is filled from what the manager hands it.
            Assert.Contains("dataGridView1: P-001 False | P-002 True | P-003 False | CP-1 False\n", output);
            Assert.Contains("entryTree: APL_XYZ.nwd(6) Tripod.nwd(1) Building.nwd(3)\n", output);
            Assert.Contains("dataGridView1: point_id P-002 | description  |", output);
            Assert.Contains("dataGridView1: File " + Model + " | Units Meters | Models 3\n", output);
            Assert.StartsWith("0\n", output);
            // Only the leaf items of APL_XYZ.nwd are points; the selected one is counted.
            Assert.Contains("lbPoints: P-001 P-002 P-003 CP-1\n", output);
            Assert.Contains("txtSelectedPoints: 1\n", output);
            foreach (string title in new[] { "Point lists", "Edit points", "Filter points", "Tree editor", "Data", "Properties" })
                Assert.Contains("dialog '" + title + "' open", output);
            Assert.Contains("Execute returned 0", output);
            Assert.DoesNotContain("error", output);
        }

        [Fact]
        public void ShowHideColourAndDeleteActOnThePointsChosenInTheList()
        {
            string output = RunHost(Model, "> lbPoints=P-001", "> click Hide", "> lbPoints=P-002", "> click Hide", "> click Show",
                "> click Colour...", "> click OK", "> lbPoints=P-003", "> click Delete", "> click OK", "> click Close");
            Assert.Contains("hidden: P-001\ncolour: P-002 RGB(0,0,0)\nhidden: P-003\nselected: P-002\n", output);
            Assert.Contains("lbPoints: P-001 P-002 CP-1\n  treeView3: APL_XYZ.nwd(3) Tripod.nwd(0) Building.nwd(0)\n  txtSelectedPoints: 1\n  OutputBox: 3 points\n", output);
        }

        [Fact]
        public void PointListsTickedPointsBecomeTheSelection()
        {
            string output = RunHost(Model, "> click Point lists...", "> dataGridView1[0,1]=true", "> dataGridView1[1,1]=false", "> click OK", "> click Close");
            Assert.Contains("txtSelectedPoints: 1\n", output);
            Assert.EndsWith("selected: P-001\n", output);
        }

        [Fact]
        public void FilterExcludesOrKeepsOnlyTheTickedPoints()
        {
            string output = RunHost(Model, "> click Filter...", "> rbtnExclude=true", "> dataGridView1[3,1]=true", "> click OK",
                "> click Filter...", "> dataGridView1[1,1]=true", "> click OK", "> click Close");
            Assert.Contains("lbPoints: P-001 P-002 P-003\n", output);
            Assert.Contains("lbPoints: P-002\n", output);
        }

        [Fact]
        public void EditedIdAndContractorReachTheListAndThePointsItem()
        {
            string output = RunHost(Model, "> click Edit points...", "> dataGridView1[0,0]=P-001A", "> dataGridView1[0,1]=Site crew", "> click OK",
                "> lbPoints=P-001A", "> click Hide", "> click Edit points...", "> click Cancel", "> click Close");
            Assert.Contains("lbPoints: P-001A P-002 P-003 CP-1\n", output);
            Assert.Contains("dataGridView1: P-001A Site crew | P-002  |", output);
            Assert.Contains("hidden: P-001\n", output);
        }

        [Fact]
        public void EditedRowsOfASortedGridReachTheirOwnPoints()
        {
            List<PointItem> points = new[] { "P-001", "P-002", "P-003" }.Select(id => new PointItem { Pid = id }).ToList();
            Ui.Run(() =>
            {
                using (PointEditorForm form = new PointEditorForm(points))
                {
                    DataGridView grid = (DataGridView)form.Controls.Find("dataGridView1", true).Single();
                    form.Shown += (s, e) =>
                    {
                        grid.Sort(grid.Columns[0], System.ComponentModel.ListSortDirection.Descending);
                        DialogDriver.Apply(form, "dataGridView1[0,0]=P-003A");
                        DialogDriver.Apply(form, "click OK");
                    };
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                    PointEntry edited = form.EditedItems.Single();
                    Assert.Same(points[2], edited.Point);
                    Assert.Equal("P-003A", edited.Pid);
                }
            });
        }

        [Fact]
        public void TreeEditorRowsAndItsTwinIn002()
        {
            Ui.Run(() =>
            {
            foreach (Form form in new Form[] { new TreeEditorForm(true), new App.Configuration.MainForm(true) })
            {
                GroupBox rows = form.Controls.OfType<GroupBox>().Single();
                // Rows of 4, 3 and 3 boxes, each on its label's line, in tab order left to right.
                int[] perRow = rows.Controls.OfType<TextBox>().OrderBy(t => t.TabIndex).GroupBy(t => t.Top).Select(g => g.Count()).ToArray();
                Assert.Equal(new[] { 4, 3, 3 }, perRow);
                Assert.Equal(4, rows.Controls.OfType<Label>().Count());
                form.Dispose();
                Assert.True(form.IsDisposed);
            }
            });
        }
    }
}
