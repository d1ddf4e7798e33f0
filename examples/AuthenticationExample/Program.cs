using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using Authentication;
using DRADATOR.Magnet;
using JalreTec;
using Newtonsoft.Json;
using SharedUtils;
using Stubs.Web;

// Usage (from the repository root): mono AuthenticationExample.exe
// 1. Opens Bim360TreeForm on a Bim360Browser pointed at the cloud base URL (a local stand-in),
//    expands an account, a project and its first folder, chooses an item, clicks Open and prints
//    the form's selectedItem.
// 2. Runs the MAGNET client against the local MAGNET stand-in: create a job, upload a file, read
//    its status, download it, delete it, read the status again.
static class Program
{
    // The browser reaches the cloud stand-in through the JALRETEC_CLOUD_HOST setting.
    static Bim360Browser NewBrowser(CloudServer cloud)
    {
        Environment.SetEnvironmentVariable("JALRETEC_CLOUD_HOST", cloud.BaseUrl);
        var browser = new Bim360Browser();
        browser.Setup(() => "example-token", () => "example-user");
        return browser;
    }

    static string Names(TreeNodeCollection nodes) => string.Join(", ", nodes.Cast<TreeNode>().Select(n => n.Text));

    [STAThread]
    static int Main(string[] args)
    {
        using (var cloud = new CloudServer("examples/cloud.json", "example-token"))
        using (var form = new Bim360TreeForm(NewBrowser(cloud)))
        {
            // Runs after the form's own Shown handler has filled the accounts.
            form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
            {
                Console.WriteLine($"accounts from {cloud.BaseUrl}: {Names(form.accountTree.Nodes)}");
                TreeNode account = form.accountTree.Nodes[0];
                account.Expand();
                Console.WriteLine($"expand {account.Text}: {Names(account.Nodes)}");
                TreeNode project = account.Nodes[0];
                project.Expand();
                Console.WriteLine($"expand {project.Text}: {Names(project.Nodes)}");
                TreeNode folder = project.Nodes[0];
                folder.Expand();
                Console.WriteLine($"expand {folder.Text}: {Names(folder.Nodes)}");
                form.accountTree.SelectedNode = folder.Nodes.Cast<TreeNode>().Last();
                Console.WriteLine($"choose {form.accountTree.SelectedNode.Text}, click Open");
                ((Button)form.Controls["viewContentsBtn"]).PerformClick();
            }));
            Console.WriteLine($"tree browser: {form.ShowDialog()}");
            var chosen = form.selectedItem;
            Console.WriteLine($"selectedItem: {chosen.Item1.Name} ({chosen.Item1.Id}) / {chosen.Item2.Name} ({chosen.Item2.Id}) / {chosen.Item3.DisplayName} ({chosen.Item3.Urn}, {chosen.Item3.Type})");
        }

        // ShowDialog leaves WinForms' synchronization context on this thread, where the client's
        // awaits (waited on with .Result) would wait for a message loop that no longer runs.
        System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        using (var server = new MagnetServer())
        using (var http = new HttpClient())
        {
            var api = new MAGNETDataConverterRESTAPI(new HttpClientHandler()) { BaseUri = server.BaseUrl };
            Console.WriteLine($"MAGNET stand-in at {api.BaseUri}");
            string jobId = api.CreateJob(http, new ProjectTitle("Example job")).Result
                .Match(id => { Console.WriteLine($"CreateJob: jobId {id}"); return id; }, ex => { Console.WriteLine($"CreateJob: {ex.Message}"); return null; });
            if (jobId == null) return 1;
            var file = new MemoryStream(Encoding.UTF8.GetBytes("0\nSECTION\n2\nENTITIES\n0\nPOINT\n0\nENDSEC\n0\nEOF\n"));
            Console.WriteLine(api.DxfUpload(http, jobId, "", "points.dxf", file, "m").Result
                .Match(t => $"DxfUpload: taskId {t.Item1}, filename {t.Item2}", ex => $"DxfUpload: {ex.Message}"));
            Console.WriteLine(api.JobStatus(http, jobId).Result
                .Match(job => $"JobStatus: {JsonConvert.SerializeObject(job)}", ex => $"JobStatus: {ex.Message}"));
            Console.WriteLine(api.JobDownload(http, jobId).Result
                .Match(s => { using (var r = new StreamReader(s)) { string text = r.ReadToEnd(); return $"JobDownload: {text.Length} bytes, {text.Replace("\n", " ")}"; } }, ex => $"JobDownload: {ex.Message}"));
            Console.WriteLine(api.JobDelete(http, jobId).Result
                .Match(ex => $"JobDelete: {ex.Message}", () => "JobDelete: done"));
            Console.WriteLine(api.JobStatus(http, jobId).Result
                .Match(job => $"JobStatus after delete: {job.JobId}", ex => $"JobStatus after delete: {ex.Message}"));
        }
        return 0;
    }
}
