using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalreTec;
using SharedUtils;
using Stubs.Web;
using Xunit;

namespace Program.Tests.JalreTecCloud
{
    using Node = Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>;

    /// <summary>Bim360Browser over the local cloud stand-in (stubs/Web CloudServer, pages of 2 entries),
    /// reached through the JALRETEC_CLOUD_HOST setting.</summary>
    public class Bim360BrowserTests : IDisposable
    {
        readonly CloudServer server = new CloudServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "JalreTecCloud", "cloud.json"), "secret");

        public Bim360BrowserTests() => Environment.SetEnvironmentVariable("JALRETEC_CLOUD_HOST", server.BaseUrl);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("JALRETEC_CLOUD_HOST", null);
            server.Dispose();
        }

        static Bim360Browser Browser(string token)
        {
            var browser = new Bim360Browser();
            browser.Setup(() => token, () => "user");
            return browser;
        }

        static List<Node> Ok(Union2<IEnumerable<Node>, Exception> result) =>
            result.Match(nodes => nodes.ToList(), exc => throw new Xunit.Sdk.XunitException(exc.ToString()));

        static string Failure(Union2<IEnumerable<Node>, Exception> result) => result.Match(nodes => null, exc => exc.Message);

        [Fact]
        public void Browses_accounts_projects_top_folders_and_items_over_every_page()
        {
            var browser = Browser("secret");
            var accounts = Ok(browser.GetAccounts()).Select(n => n.Match(a => a, p => null, i => null)).ToList();
            Assert.Equal(new[] { "North Office", "South Office" }, accounts.Select(a => a.Name));

            var projects = Ok(browser.GetProjects(accounts[0])).Select(n => n.Match(a => null, p => p, i => null)).ToList();
            Assert.Equal(new[] { "Hospital", "School", "Depot" }, projects.Select(p => p.Item2.Name));
            Assert.All(projects, p => Assert.Same(accounts[0], p.Item1));

            var folders = Ok(browser.GetTopLevelFolders(projects[0])).Select(n => n.Match(a => null, p => null, i => i)).ToList();
            Assert.Equal(new[] { "Project Files", "Plans" }, folders.Select(f => f.Item3.DisplayName));
            Assert.All(folders, f => Assert.Equal(ItemType.Folder, f.Item3.Type));

            // Folders come before documents whatever page they were on; each keeps its account and project.
            var items = Ok(browser.GetItems(folders[0])).Select(n => n.Match(a => null, p => null, i => i)).ToList();
            Assert.Equal(new[] { "Survey/Folder", "Hangers/Folder", "points.csv/Document", "model.rvt/Document" },
                items.Select(i => i.Item3.DisplayName + "/" + i.Item3.Type));
            Assert.Equal("urn:fs.folder:survey", items[0].Item3.Urn);
            Assert.All(items, i => Assert.Same(projects[0].Item2, i.Item2));

            var deeper = Ok(browser.GetItems(items[0])).Select(n => n.Match(a => null, p => null, i => i.Item3.DisplayName));
            Assert.Equal(new[] { "level1.tfl" }, deeper);
        }

        [Fact]
        public void An_empty_token_gives_the_No_token_value()
        {
            Assert.Equal("No token", Failure(Browser("").GetAccounts()));
        }

        [Fact]
        public void Server_errors_come_back_as_Exception_values()
        {
            var good = Browser("secret");
            var north = new Account { Id = "b.hub-north", Name = "North Office" };
            var depot = Tuple.Create(north, new Project { Id = "b.prj-depot", Name = "Depot" });
            var files = Tuple.Create(north, new Project { Id = "b.prj-hospital" }, new Item { Urn = "urn:fs.folder:hospital-files" });

            Assert.Contains("401", Failure(Browser("wrong").GetAccounts()));
            Assert.Contains("401", Failure(Browser("wrong").GetItems(files)));
            Assert.Contains("404", Failure(good.GetProjects(new Account { Id = "b.hub-none" })));
            Assert.Contains("500", Failure(good.GetTopLevelFolders(depot)));
            server.Dispose();
            Assert.NotNull(Failure(good.GetItems(files)));
        }
    }
}
