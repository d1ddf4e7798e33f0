using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Windows.Forms;
using Authentication;
using DRADATOR.Magnet;
using JalreTec;
using Newtonsoft.Json;
using SharedUtils;
using Stubs.Web;
using Xunit;
using Node = SharedUtils.Union3<JalreTec.Account, System.Tuple<JalreTec.Account, JalreTec.Project>, System.Tuple<JalreTec.Account, JalreTec.Project, JalreTec.Item>>;

namespace Program.Tests.Authentication
{
    public class DialogTests
    {
        [Theory]
        [InlineData("EvmeVo.NodeComp")]
        [InlineData("App.KeyValueComparer")]
        public void TreeComparerPutsAccountsProjectsAndFoldersFirstThenSortsByText(string comparer)
        {
            var account = new Account { Name = "acc", Id = "a" };
            var project = new Project { Name = "prj", Id = "p" };
            Node Item(ItemType type) => new Node(Tuple.Create(account, project, new Item { Type = type }));
            var entries = new List<KeyValuePair<TreeNode, Node>>
            {
                new KeyValuePair<TreeNode, Node>(new TreeNode("A plan.dwg"), Item(ItemType.Document)),
                new KeyValuePair<TreeNode, Node>(new TreeNode("Z folder"), Item(ItemType.Folder)),
                new KeyValuePair<TreeNode, Node>(new TreeNode("M account"), new Node(account)),
                new KeyValuePair<TreeNode, Node>(new TreeNode("C project"), new Node(Tuple.Create(account, project))),
                new KeyValuePair<TreeNode, Node>(new TreeNode("B notes.txt"), Item(ItemType.Document)),
            };
            var type = typeof(MAGNETDataConverterRESTAPI).Assembly.GetType(comparer);
            entries.Sort((IComparer<KeyValuePair<TreeNode, Node>>)Activator.CreateInstance(type, true));
            Assert.Equal(new[] { "C project", "M account", "Z folder", "A plan.dwg", "B notes.txt" }, entries.Select(e => e.Key.Text));
        }

        static Bim360Browser Browser(CloudServer cloud, string token)
        {
            var browser = new Bim360Browser();
            browser.Setup(() => token, () => "user");
            browser.m_host = cloud.BaseUrl.TrimEnd('/'); // set here, not through the process-wide JALRETEC_CLOUD_HOST other tests set
            return browser;
        }

        static CloudServer Cloud() => new CloudServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "JalreTecCloud", "cloud.json"), "secret");

        // Shows the form as a dialog on the lasting UI thread; drive runs once it is shown. Message
        // boxes are closed as they appear and their texts kept in messages.
        static DialogResult Show(Form form, List<string> messages, Action drive) => Ui.Run(() =>
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                box.Close();
            };
            Exception error = null;
            form.Shown += (s, e) => form.BeginInvoke((Action)(() => { try { drive(); } catch (Exception ex) { error = ex; form.Close(); } }));
            timer.Start();
            var result = form.ShowDialog();
            timer.Dispose();
            return error == null ? result : throw error;
        });

        static string Names(TreeNodeCollection nodes) => string.Join(", ", nodes.Cast<TreeNode>().Select(n => n.Text));

        [Fact]
        public void TreeFillsFromTheCloudAndOpenReturnsTheChosenItem()
        {
            using (var cloud = Cloud())
            using (var form = new Bim360TreeForm(Browser(cloud, "secret")))
            {
                var seen = new List<string>();
                var open = form.Controls["viewContentsBtn"];
                var result = Show(form, seen, () =>
                {
                    TreeNode account = form.accountTree.Nodes[0], project, folder;
                    seen.Add(Names(form.accountTree.Nodes));
                    account.Expand();
                    account.Nodes[0].Expand(); // Depot: its folders are unavailable, the error is shown
                    seen.Add(Names(account.Nodes[0].Nodes));
                    (project = account.Nodes[1]).Expand();
                    (folder = project.Nodes[1]).Expand();
                    seen.Add(Names(account.Nodes) + " | " + Names(project.Nodes) + " | " + Names(folder.Nodes));
                    form.accountTree.SelectedNode = project;
                    seen.Add(open.Enabled + " " + (form.selectedItem == null));
                    form.accountTree.SelectedNode = folder.Nodes[2];
                    ((Button)open).PerformClick();
                });
                Assert.Equal(5, seen.Count);
                Assert.Equal(new[] { "North Office, South Office", "Loading...", "Depot, Hospital, School | Plans, Project Files | Hangers, Survey, model.rvt, points.csv", "False True" }, seen.Where((x, i) => i != 1));
                Assert.Contains("500", seen[1]);
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("North Office/Hospital/model.rvt/urn:dm.lineage:model", $"{form.selectedItem.Item1.Name}/{form.selectedItem.Item2.Name}/{form.selectedItem.Item3.DisplayName}/{form.selectedItem.Item3.Urn}");
                // Every node but the placeholders is in nodeMap with its level.
                Assert.Equal(new[] { "North Office 0", "South Office 0", "Depot 1", "Hospital 1", "School 1", "Plans 2", "Project Files 2", "Hangers 2", "Survey 2", "model.rvt 2", "points.csv 2" },
                    form.nodeMap.Select(e => e.Key.Text + " " + e.Value.Match(a => 0, p => 1, i => 2)));
            }
        }

        [Fact]
        public void ProjectCreateShowsAnEmptyFileBoxAndTheDelegatesErrorAndClosesWithOkOnItsFile()
        {
            using (var form = new ProjectCreateForm())
            {
                var calls = new List<string>();
                var messages = new List<string>();
                form.createProjectAsync = (name, listed, file) =>
                {
                    calls.Add($"{name} {listed.Match(f => f.Name, () => "-")} {file.Name}");
                    return calls.Count == 1 ? new Union2<Maybe<FileInfo>, Exception>(new Exception("disk full")) : new Maybe<FileInfo>(file);
                };
                var result = Show(form, messages, () =>
                {
                    foreach (var line in new[] { "textBox1=Job 1", "click Create", "textBox2=job1.hpl", "click Create", "dataGridView1[0,0]=plan.dwg", "click Create" })
                        Stubs.Hosts.DialogDriver.Apply(form, line);
                });
                Assert.Equal(new[] { "Job 1 - job1.hpl", "Job 1 plan.dwg job1.hpl" }, calls);
                // The empty File box names no file: its error is shown and the delegate is not called.
                Assert.Equal(2, messages.Count);
                Assert.Equal("disk full", messages[1]);
                Assert.Equal(DialogResult.OK, result);
            }
        }

        [Fact]
        public void ClientWritesAndReadsTimeSpansAsIso8601()
        {
            var api = new MAGNETDataConverterRESTAPI(new HttpClientHandler());
            Assert.Equal("\"PT1H30M\"", JsonConvert.SerializeObject(TimeSpan.FromMinutes(90), api.SerializationSettings));
            Assert.Equal(TimeSpan.FromSeconds(45), JsonConvert.DeserializeObject<TimeSpan>("\"PT45S\"", api.DeserializationSettings));
        }
    }
}
