// Stands in for the cloud's hubs/projects/folders REST API that JalreTec's Bim360Browser browses
// (Bim360BrowserUtils: hubs, projects, top folders, folder contents). An HttpListener on 127.0.0.1 at
// a free port answers those four GET routes from the JSON handed to it, in the API's shape
// ({ links: { next: { href } }, data: [ { type, id, attributes } ] }), a page at a time. A missing or
// wrong Bearer token is refused (401), an unknown route or id gives 404, data it can't serve 500.
//
// The JSON: { "pageSize": 50, "hubs": [ { "id", "name", "projects": [ { "id", "name",
//   "topFolders": [ { "id", "name", "contents": [ { "type": "folders" | "items", "id", "name", "contents" } ] } ] } ] } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Stubs.Web
{
    public sealed class CloudServer : IDisposable
    {
        readonly JObject data;
        readonly string token;
        readonly int pageSize;
        readonly Http http;

        /// <param name="json">a JSON file path, or the JSON text itself</param>
        /// <param name="token">the one Bearer token the server accepts</param>
        public CloudServer(string json, string token)
        {
            data = JObject.Parse(File.Exists(json) ? File.ReadAllText(json) : json);
            this.token = token;
            pageSize = (int?)data["pageSize"] ?? 50;
            http = new Http(Answer);
        }

        /// <summary>http://127.0.0.1:&lt;port&gt;/</summary>
        public string BaseUrl => http.BaseUrl;

        public void Dispose() => http.Dispose();

        Tuple<int, string> Answer(HttpListenerRequest req)
        {
            if (req.Headers["Authorization"] != "Bearer " + token)
                return Error(401, "Unauthorized");
            var seg = req.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string At(int i) => i < seg.Length ? seg[i] : null;
            if (At(0) == "project" && At(1) == "v1" && At(2) == "hubs")
            {
                if (seg.Length == 3)
                    return Page(req, List(data["hubs"]).Select(h => Entry("hubs", h, true)));
                var hub = Find(List(data["hubs"]), At(3));
                if (hub != null && At(4) == "projects" && seg.Length == 5)
                    return Page(req, List(hub["projects"]).Select(p => Entry("projects", p, true)));
                var project = hub == null ? null : Find(List(hub["projects"]), At(5));
                if (project != null && At(6) == "topFolders" && seg.Length == 7)
                    return Page(req, List(project["topFolders"]).Select(f => Entry("folders", f, true)));
            }
            else if (At(0) == "data" && At(1) == "v1" && At(2) == "projects" && At(4) == "folders" && At(6) == "contents" && seg.Length == 7)
            {
                var tops = List(data["hubs"]).SelectMany(h => List(h["projects"])).Where(p => (string)p["id"] == At(3)).SelectMany(p => List(p["topFolders"]));
                var folder = Find(Folders(tops), At(5));
                if (folder != null)
                    return Page(req, List(folder["contents"]).Select(e => Entry((string)e["type"], e, (string)e["type"] == "folders")));
            }
            return Error(404, "Not found: " + req.Url.AbsolutePath);
        }

        // A missing list is empty; a list that is no JSON array fails the request (500).
        static IEnumerable<JToken> List(JToken t) => t == null ? Enumerable.Empty<JToken>() : (JArray)t;

        static IEnumerable<JToken> Folders(IEnumerable<JToken> list) =>
            list.Where(e => (string)e["type"] != "items").SelectMany(f => new[] { f }.Concat(Folders(List(f["contents"]))));

        static JToken Find(IEnumerable<JToken> list, string id) => list.FirstOrDefault(e => (string)e["id"] == id);

        // Folders, hubs and projects carry "name"; items only "displayName".
        static JObject Entry(string type, JToken e, bool named)
        {
            var attributes = new JObject { ["displayName"] = e["name"] };
            if (named)
                attributes["name"] = e["name"];
            return new JObject { ["type"] = type, ["id"] = e["id"], ["attributes"] = attributes };
        }

        Tuple<int, string> Page(HttpListenerRequest req, IEnumerable<JObject> entries)
        {
            var all = entries.ToList();
            int.TryParse(req.QueryString["page[number]"], out int page);
            var links = new JObject { ["self"] = new JObject { ["href"] = req.Url.ToString() } };
            if ((page + 1) * pageSize < all.Count)
                links["next"] = new JObject { ["href"] = BaseUrl.TrimEnd('/') + req.Url.AbsolutePath + "?page%5Bnumber%5D=" + (page + 1) };
            var body = new JObject { ["links"] = links, ["data"] = new JArray(all.Skip(page * pageSize).Take(pageSize)) };
            return Tuple.Create(200, body.ToString());
        }

        static Tuple<int, string> Error(int status, string detail) =>
            Tuple.Create(status, new JObject { ["errors"] = new JArray(new JObject { ["status"] = status.ToString(), ["detail"] = detail }) }.ToString());

        /// <summary>HttpListener on 127.0.0.1 at a free port; one background thread answers each request
        /// with the handler's status and JSON body (500 with the message when the handler throws).</summary>
        sealed class Http : IDisposable
        {
            readonly HttpListener listener;
            readonly Thread thread;

            public string BaseUrl { get; }

            public Http(Func<HttpListenerRequest, Tuple<int, string>> handler)
            {
                for (int attempt = 0; ; attempt++)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    listener = new HttpListener();
                    listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    try
                    {
                        listener.Start();
                        BaseUrl = "http://127.0.0.1:" + port + "/";
                        break;
                    }
                    catch (HttpListenerException) when (attempt < 5)
                    {
                        listener.Close();
                    }
                }
                thread = new Thread(() => Serve(handler)) { IsBackground = true };
                thread.Start();
            }

            void Serve(Func<HttpListenerRequest, Tuple<int, string>> handler)
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch (Exception) { return; }
                    Tuple<int, string> reply;
                    try { reply = handler(ctx.Request); }
                    catch (Exception e) { reply = Error(500, e.Message); }
                    var bytes = Encoding.UTF8.GetBytes(reply.Item2);
                    ctx.Response.StatusCode = reply.Item1;
                    ctx.Response.ContentType = "application/vnd.api+json";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
                thread.Join(2000);
            }
        }
    }
}
