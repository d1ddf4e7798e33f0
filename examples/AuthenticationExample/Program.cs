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
// 1. Opens Bim360TreeForm on a Bim360Browser pointed at the cloud base URL (a local stand-in) and
//    lists the accounts it gets; the form closes itself after two seconds.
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

    [STAThread]
    static int Main(string[] args)
    {
        using (var cloud = new CloudServer("examples/cloud.json", "example-token"))
        using (var form = new Bim360TreeForm(NewBrowser(cloud)))
        {
            var timer = new Timer { Interval = 2000 };
            timer.Tick += (s, e) => { timer.Stop(); form.Close(); };
            form.Shown += (s, e) =>
            {
                Console.WriteLine($"tree browser open: {form.accountTree.Nodes[0].Text}");
                Console.WriteLine($"accounts from {cloud.BaseUrl}");
                form.browser.GetAccounts().Match<object>(
                    nodes =>
                    {
                        form.accountTree.Nodes.Clear();
                        foreach (var node in nodes)
                            node.Match<object>(a => { form.accountTree.Nodes.Add(a.Name); Console.WriteLine($"account: {a.Name} ({a.Id})"); return null; }, p => null, i => null);
                        return null;
                    },
                    ex => { Console.WriteLine($"accounts: {ex.Message}"); return null; });
                timer.Start();
            };
            Application.Run(form);
        }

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
