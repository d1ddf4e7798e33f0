using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Authentication;
using DRADATOR.Magnet;
using JalreTec;
using Newtonsoft.Json;
using SharedUtils;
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

        [Fact]
        public void TreeFormStartsWithLoadingNodeAndDisabledOpenButton()
        {
            Ui.Run(() =>
            {
                using (var form = new Bim360TreeForm(new Bim360Browser()))
                {
                    Assert.Equal("Loading...", form.accountTree.Nodes.Cast<TreeNode>().Single().Text);
                    Assert.False(form.Controls.Find("viewContentsBtn", true).Single().Enabled);
                }
            });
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
