// Stands in for the MAGNET data converter web service that DRADATOR.Magnet.MAGNETDataConverterRESTAPI
// calls: an HttpListener on 127.0.0.1 and a free port with the client's routes (token, job upload,
// create, code library, DWG/DXF/APL upload, options, status, download, delete). It converts
// nothing: it keeps what was uploaded in memory and answers from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Web
{
    public sealed class MagnetServer : IDisposable
    {
        /// <summary>One uploaded file: the route it came by, its form part and its query.</summary>
        public sealed class Upload
        {
            public string TaskId, Kind, Field, Filename, ContentType, Query;
            public byte[] Bytes;
        }

        public sealed class Job
        {
            public string Owner, Title, Filename, Options;
            public List<Upload> Uploads = new List<Upload>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread loop;
        private readonly object sync = new object();
        private readonly Dictionary<string, Tuple<string, DateTime>> tokens = new Dictionary<string, Tuple<string, DateTime>>();
        private int nextId;

        public string BaseUrl { get; }
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);
        /// <summary>Jobs by id, as uploaded.</summary>
        public Dictionary<string, Job> Jobs { get; } = new Dictionary<string, Job>();
        /// <summary>Every request received, as "METHOD /path?query".</summary>
        public List<string> Requests { get; } = new List<string>();

        public MagnetServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true };
            loop.Start();
        }

        public void Dispose()
        {
            listener.Close();
            loop.Join(2000);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    byte[] body;
                    using (var ms = new MemoryStream()) { context.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
                    Tuple<int, string, byte[]> answer;
                    lock (sync)
                    {
                        Requests.Add($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery}");
                        answer = Answer(context.Request, body);
                    }
                    context.Response.StatusCode = answer.Item1;
                    context.Response.ContentType = answer.Item2;
                    context.Response.ContentLength64 = answer.Item3.Length;
                    context.Response.OutputStream.Write(answer.Item3, 0, answer.Item3.Length);
                }
                catch (Exception ex)
                {
                    try { context.Response.StatusCode = 500; byte[] b = Encoding.UTF8.GetBytes(ex.Message); context.Response.OutputStream.Write(b, 0, b.Length); } catch (Exception) { }
                }
                finally
                {
                    try { context.Response.Close(); } catch (Exception) { }
                }
            }
        }

        private static Tuple<int, string, byte[]> Json(int status, object value) =>
            Tuple.Create(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));

        private Tuple<int, string, byte[]> Answer(HttpListenerRequest request, byte[] body)
        {
            string method = request.HttpMethod;
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            var query = Pairs(request.Url.Query.TrimStart('?'));

            if (path.Length == 2 && path[0] == "oauth" && path[1] == "token")
            {
                if (method != "POST") return Json(405, new { error = "method not allowed" });
                var form = Pairs(Encoding.UTF8.GetString(body));
                if (!form.TryGetValue("grant_type", out var grantType) || grantType != "client_credentials" || !form.TryGetValue("client_id", out var clientId) || clientId == "")
                    return Json(400, new { error = "invalid_request" });
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = Tuple.Create(clientId, DateTime.Now + TokenLifetime);
                return Json(200, new { access_token = token, token_type = "bearer", expires_in = (long)TokenLifetime.TotalSeconds, refresh_token = Guid.NewGuid().ToString("N"), owner_id = clientId });
            }
            if (path.Length < 3 || path[0] != "job")
                return Json(404, new { error = "no such route" });

            string owner = path[1];
            string auth = request.Headers["X-Topcon-Auth"];
            if (auth == null || !tokens.TryGetValue(auth, out var grant) || grant.Item1 != owner || DateTime.Now >= grant.Item2)
                return Json(401, new { error = "unauthorized" });

            if (path.Length == 4 && path[2] == "upload" && path[3] == "mjfzip" && method == "POST")
            {
                var part = FilePart(request.ContentType, body, "mjfzip", query);
                if (part == null) return Json(400, new { error = "no file part" });
                var job = NewJob(owner);
                job.Filename = part.Filename;
                job.Uploads.Add(part);
                return Json(200, new { jobId = Id(job) });
            }
            if (path.Length == 3 && path[2] == "mjf" && method == "POST")
            {
                var job = NewJob(owner);
                job.Title = (string)JObject.Parse(Encoding.UTF8.GetString(body))["title"];
                return Json(200, new { jobId = Id(job) });
            }

            if (!Jobs.TryGetValue(path[2], out var found) || found.Owner != owner)
                return Json(404, new { error = "job not found" });
            string jobId = path[2];
            string route = path.Length == 4 ? path[3] : path.Length == 3 ? "" : null;

            if (method == "PUT" && (route == "CodeLibrary" || route == "DWG" || route == "DXF" || route == "APL"))
            {
                var part = FilePart(request.ContentType, body, route, query);
                if (part == null) return Json(400, new { error = "no file part" });
                part.TaskId = $"{jobId}-{found.Uploads.Count + 1}";
                found.Uploads.Add(part);
                return Json(200, new { taskId = part.TaskId, filename = part.Filename });
            }
            if (method == "PUT" && route == "Options")
            {
                query.TryGetValue("units", out found.Options);
                return Json(200, new { });
            }
            if (method == "GET" && route == "status")
            {
                var tasks = found.Uploads.Where(u => u.TaskId != null)
                    .Select(u => new { taskId = u.TaskId, filename = u.Filename, state = "uploaded" });
                return Json(200, new { jobId, filename = found.Filename, title = found.Title, tasks });
            }
            if (method == "GET" && route == "")
                return Tuple.Create(200, "application/octet-stream", found.Uploads.SelectMany(u => u.Bytes).ToArray());
            if (method == "DELETE" && route == "")
            {
                Jobs.Remove(jobId);
                return Json(200, new { });
            }
            return Json(404, new { error = "no such route" });
        }

        /// <summary>Decodes "a=1&amp;b=2" (a query or a urlencoded form).</summary>
        private static Dictionary<string, string> Pairs(string text) =>
            text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");

        private Job NewJob(string owner)
        {
            var job = new Job { Owner = owner };
            Jobs[$"job{++nextId}"] = job;
            return job;
        }

        private string Id(Job job) => Jobs.First(j => j.Value == job).Key;

        /// <summary>
        /// Reads the multipart/form-data body and returns its "file" part, or null when there is none.
        /// </summary>
        private static Upload FilePart(string contentType, byte[] body, string kind, Dictionary<string, string> query)
        {
            if (contentType == null || !contentType.StartsWith("multipart/form-data")) return null;
            var boundary = MediaTypeHeaderValue.Parse(contentType).Parameters.FirstOrDefault(p => p.Name == "boundary")?.Value?.Trim('"');
            if (boundary == null) return null;
            var latin1 = Encoding.GetEncoding(28591);
            string text = latin1.GetString(body);
            foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0) continue;
                var headers = part.Substring(0, split).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(h => h.Split(new[] { ':' }, 2)).Where(h => h.Length == 2)
                    .ToDictionary(h => h[0].Trim().ToLowerInvariant(), h => h[1].Trim());
                if (!headers.TryGetValue("content-disposition", out var cd)) continue;
                var disposition = ContentDispositionHeaderValue.Parse(cd);
                if (disposition.Name?.Trim('"') != "file") continue;
                string content = part.Substring(split + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                headers.TryGetValue("content-type", out var partType);
                return new Upload
                {
                    Kind = kind,
                    Field = "file",
                    Filename = disposition.FileNameStar ?? disposition.FileName?.Trim('"'),
                    ContentType = partType,
                    Query = string.Join("&", query.Select(q => $"{q.Key}={q.Value}")),
                    Bytes = latin1.GetBytes(content)
                };
            }
            return null;
        }
    }
}
