using System;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Authentication;
using DRADATOR.Magnet;
using SharedUtils;
using Stubs.Web;
using Xunit;

namespace Program.Tests.Authentication
{
    public class MagnetClientTests : IDisposable
    {
        readonly MagnetServer server = new MagnetServer();
        readonly HttpClient http = new HttpClient();
        readonly MAGNETDataConverterRESTAPI api;

        public MagnetClientTests()
        {
            api = new MAGNETDataConverterRESTAPI(new HttpClientHandler()) { BaseUri = server.BaseUrl };
        }

        public void Dispose()
        {
            http.Dispose();
            server.Dispose();
        }

        internal static T Ok<T>(Union2<T, Exception> result) => result.Match(x => x, ex => throw new Xunit.Sdk.XunitException(ex.ToString()));
        internal static Exception Error<T>(Union2<T, Exception> result) => result.Match(x => null, ex => ex);
        static Stream Bytes(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public async Task JobRunsFromCreateThroughUploadStatusDownloadToDelete()
        {
            string jobId = Ok(await api.CreateJob(http, new ProjectTitle("Tower A")));
            var task = Ok(await api.DwgUpload(http, jobId, "PT", "plan.dwg", Bytes("dwg bytes")));
            Assert.Equal("plan.dwg", task.Item2);

            var job = Ok(await api.JobStatus(http, jobId));
            Assert.Equal(new[] { jobId, "Tower A" }, new[] { job.JobId, job.Title });
            Assert.Equal(task.Item1, Assert.Single(job.Tasks).TaskId);

            using (var reader = new StreamReader(Ok(await api.JobDownload(http, jobId))))
                Assert.Equal("dwg bytes", reader.ReadToEnd());

            Assert.Null((await api.JobDelete(http, jobId)).Match(ex => ex, () => null));
            Assert.Empty(server.Jobs);
        }

        [Fact]
        public async Task UploadsSendTheFileAsMultipartPartWithTheirMediaTypeAndQuery()
        {
            string jobId = Ok(await api.JobUpload(http, "site.mjfzip", Bytes("archive")));
            Ok(await api.CodelibUpload(http, jobId, "codes.xml", Bytes("<codes/>")));
            Ok(await api.DxfUpload(http, jobId, "", "pts.dxf", Bytes("dxf"), "m"));
            Ok(await api.AplUpload(http, jobId, "layout.xls", Bytes("apl")));
            Assert.Null((await api.SetOptions(http, jobId, "ft")).Match(ex => ex, () => null));

            var job = server.Jobs[jobId];
            Assert.Equal("site.mjfzip", job.Filename);
            Assert.Equal("ft", job.Options);
            Assert.Equal(new[] { "mjfzip|site.mjfzip|application/octet-stream|archive",
                                 "CodeLibrary|codes.xml|application/xml|<codes/>",
                                 "DXF|pts.dxf|application/octet-stream|dxf",
                                 "APL|layout.xls|application/vnd.ms-excel|apl" },
                job.Uploads.Select(u => $"{u.Kind}|{u.Filename}|{u.ContentType}|{Encoding.UTF8.GetString(u.Bytes)}"));
            Assert.All(job.Uploads, u => Assert.Equal("file", u.Field));
            // An empty types falls back to PT; APL without units has no query.
            Assert.Contains(server.Requests, r => r.StartsWith("PUT /job/") && r.EndsWith($"/{jobId}/DXF?units=m&types=PT"));
            Assert.Contains(server.Requests, r => r.EndsWith($"/{jobId}/APL"));
        }

        [Fact]
        public async Task FailuresComeBackAsExceptionValues()
        {
            var notFound = Error(await api.JobStatus(http, "nojob"));
            Assert.StartsWith("Error: NotFound -- ", notFound.Message);
            Assert.StartsWith("Error: NotFound", Error(await api.JobDownload(http, "nojob")).Message);

            // Only 200 and 202 count as success.
            Assert.False(MAGNETDataConverterRESTAPI.IsSuccess(HttpStatusCode.Created));

            // A missing argument is named and nothing is sent.
            int sent = server.Requests.Count;
            var missing = Assert.IsType<ArgumentNullException>(Error(await api.DwgUpload(http, null, null, "a.dwg", Bytes("x"))));
            Assert.Equal("jobId, types", missing.ParamName);
            Assert.Equal(sent, server.Requests.Count);

            // A server that is gone gives an Exception value, not a throw.
            var gone = new MAGNETDataConverterRESTAPI(new HttpClientHandler()) { BaseUri = "http://127.0.0.1:1/" };
            Assert.NotNull(Error(await gone.CreateJob(http, new ProjectTitle("x"))));
        }
    }
}
