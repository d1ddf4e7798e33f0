/*
 * Wraps a remote job-conversion REST service: it creates jobs, uploads files to them, sets
 * options, checks status, downloads and deletes them. Each public operation follows the same path.
 * It checks required arguments, optionally opens a trace, obtains an owner id and token from
 * SessionCache.UploadCheck, builds a URL with ConstructUrl, and sends it through SendAsync. The
 * response is then turned into a value or an error by one of the CreateResult helpers. Failures
 * are returned as values (Union2 or Maybe) instead of being thrown. BaseUri and the two serializer
 * settings objects are the only instance state, and they are read on every call.
 */
namespace DRADATOR.Magnet
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using SharedUtils;
    using Authentication;
    
    /// <summary>
    /// Every endpoint needs an owner id and token from the session cache before its request is
    /// built, and every endpoint folds transport, status and parsing failures into its return
    /// value.
    /// </summary>
    public class MAGNETDataConverterRESTAPI
    {
        /// <summary>
        /// Sets the default service address and builds the serializer settings, so
        /// SerializationSettings and DeserializationSettings are non-null once construction
        /// finishes.
        /// </summary>
        public MAGNETDataConverterRESTAPI(HttpClientHandler rootHandler, params DelegatingHandler[] handlers) {
            this.BaseUri = "https://tsp.stable-cloud.topcon.com/v10";
            this.Initialize();
        }
        
        /// <summary>
        /// Read at call time by AuthUri and every endpoint, so changing it after construction
        /// redirects all later requests.
        /// </summary>
        public string BaseUri { get; set; }
        
        /// <summary>
        /// Derived from BaseUri on each read, so it follows any change to BaseUri; a trailing slash
        /// on BaseUri is trimmed by ConstructUrl before "oauth/token" is appended.
        /// </summary>
        public string AuthUri {
            get {
                return ConstructUrl(this.BaseUri, "oauth/token");
            }
        }
        
        /// <summary>
        /// Used only by CreateJob to write the request body; it is assigned once in Initialize.
        /// </summary>
        public JsonSerializerSettings SerializationSettings { get; private set; }
        
        /// <summary>
        /// Passed to CreateResultJson and CreateResultJobStatus to read success bodies; it is
        /// assigned once in Initialize.
        /// </summary>
        public JsonSerializerSettings DeserializationSettings { get; private set; }
        
        /// <summary>
        /// Builds two settings objects that differ only in indentation: both use ISO dates in UTC,
        /// omit nulls, use the same contract resolver and add TransformationJsonConverter.Instance.
        /// </summary>
        private void Initialize() {
            {
                // Indented output applies to outgoing JSON only; the deserialization settings
                // below leave Formatting at its default.
                var v = new JsonSerializerSettings();
                v.Formatting = Formatting.Indented;
                v.DateFormatHandling = DateFormatHandling.IsoDateFormat;
                v.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                v.NullValueHandling = NullValueHandling.Ignore;
                v.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
                v.ContractResolver = new JsonContractResolver();
                var t = v;
                t.Converters.Add(TransformationJsonConverter.Instance
                );
                this.SerializationSettings = t;
            }
            {
                // Each object gets its own resolver instance, but both share the same converter
                // instance, which TransformationJsonConverter.Instance supplies.
                var v = new JsonSerializerSettings();
                v.DateFormatHandling = DateFormatHandling.IsoDateFormat;
                v.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                v.NullValueHandling = NullValueHandling.Ignore;
                v.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
                v.ContractResolver = new JsonContractResolver();
                var u = v;
                u.Converters.Add(TransformationJsonConverter.Instance
                );
                this.DeserializationSettings = u;
            }
        }

        /// <summary>
        /// Builds a bare request for the given verb and absolute URL; callers attach the body and
        /// content headers afterwards.
        /// </summary>
        public static HttpRequestMessage httpRequestMessage(string method, string url, string token)
        {
            var req = new HttpRequestMessage(new HttpMethod(method), url);
            // An empty or null token leaves the request without the custom auth header.
            // TryAddWithoutValidation stores the token exactly as given, with no header-format
            // check.
            if(!String.IsNullOrEmpty(token)) {
                req.Headers.TryAddWithoutValidation("X-Topcon-Auth", token);
            }
            return req;
        }

        /// <summary>
        /// Only 200 and 202 count as success; any other code, including 201 or 204, is routed to
        /// the error branch by the CreateResult helpers.
        /// </summary>
        public static bool IsSuccess(HttpStatusCode statusCode) {
            return (int) statusCode == 200 || (int) statusCode == 202;
        }

        /// <summary>
        /// Turns a response into either a flat string-to-string dictionary or an exception; the
        /// request argument is accepted but not read here.
        /// </summary>
        public static Union2<Dictionary<string, string>, Exception> CreateResultJson(
            HttpRequestMessage httpRequest,
            HttpResponseMessage httpResponse,
            JsonSerializerSettings deserializationSettings,
            CancellationToken cancellationToken) {
            // Cancellation is checked before the body is read, so a cancelled call returns
            // OperationCanceledException without touching the content.
            if (cancellationToken.IsCancellationRequested) {
                return new Union2<Dictionary<string, string>, Exception>(
                    new OperationCanceledException(
                        cancellationToken));
            }
            HttpStatusCode status = httpResponse.StatusCode;
            // The body is read synchronously by blocking on the task, and it is read for both
            // outcomes so the error message can include it.
            string errorBody = httpResponse.Content.ReadAsStringAsync().Result;
            if (IsSuccess(status)) {
                // The body must be a JSON object whose values fit string; a success status alone
                // does not guarantee the parse succeeds.
                Dictionary<string, string> responseData = JsonConvert.DeserializeObject<Dictionary<string, string>>(errorBody, deserializationSettings);
                return Union2.Of(responseData);
            }

            // Non-success example: a 400 with body {"msg":"bad"} becomes Exception("Error:
            // BadRequest -- {\"msg\":\"bad\"}").
            return new Union2<Dictionary<string, string>, Exception>(
                new Exception(
                    $"Error: {status} -- {errorBody}"));
        }

        /// <summary>
        /// Same flow as CreateResultJson, except a success body is read into a JobInfo instead of a
        /// string dictionary.
        /// </summary>
        public static Union2<JobInfo, Exception> CreateResultJobStatus(
            HttpRequestMessage httpRequest,
            HttpResponseMessage httpResponse,
            JsonSerializerSettings deserializationSettings,
            CancellationToken cancellationToken) {
            if (cancellationToken.IsCancellationRequested) {
                return new Union2<JobInfo, Exception>(
                    new OperationCanceledException(
                        cancellationToken));
            }
            HttpStatusCode status = httpResponse.StatusCode;
            string errorBody = httpResponse.Content.ReadAsStringAsync().Result;
            if (IsSuccess(status)) {
                // The whole body is deserialized into JobInfo using the shared deserialization
                // settings, including the added converter.
                JobInfo responseData = JsonConvert.DeserializeObject<JobInfo>(errorBody, deserializationSettings);
                return Union2.Of(responseData);
            }

            return new Union2<JobInfo, Exception>(
                new Exception(
                    $"Error: {status} -- {errorBody}"));
        }
        /// <summary>
        /// Unlike the JSON helpers, the body is not read up front, so on success the caller
        /// receives the live content stream.
        /// </summary>
        public static Union2<Stream, Exception> CreateResultStream(
            HttpRequestMessage httpRequest,
            HttpResponseMessage httpResponse,
            CancellationToken cancellationToken) {
            if (cancellationToken.IsCancellationRequested) {
                return new Union2<Stream, Exception>(
                    new OperationCanceledException(
                        cancellationToken));
            }
            HttpStatusCode status = httpResponse.StatusCode;
            // On success the returned stream reads from the response content, and the caller is
            // the one who consumes it.
            if (IsSuccess(status)) {
                return Union2.Of(
                    httpResponse.Content.ReadAsStreamAsync().Result
                );
            }
            // The error message carries only the status code, because the body is never read on
            // this path.
            return new Union2<Stream, Exception>(
                    new Exception(
                        $"Error: {status}"));
        }

        /// <summary>
        /// Takes alternating value/name pairs, such as (file, "file", jobId, "jobId"). It returns
        /// one ArgumentNullException naming every null value, or null when none are null.
        /// </summary>
        public static ArgumentNullException EnsureNonNull(params object[] args) {

            // Even positions are values and odd positions are names; Zip pairs them, so a trailing
            // unpaired argument is ignored. Example: (null, "jobId", x, "types", null, "file")
            // gives ArgumentNullException with param name "jobId, file". When nothing is null the
            // aggregate stays "", so the method returns null.
            return Enumerable.Where(args, (v, i) => i%2==0)
                    .Zip(Enumerable.Where(args, (v, i) => i%2==1), Tuple.Create)
                    .Where(x => x.Item1 == null)
                    .Aggregate("", (acc, cur) =>
                        acc=="" ?
                            cur.Item2.ToString()  :
                            $"{acc}, {cur.Item2}")
                is string r && !String.IsNullOrEmpty(r) ?
                new ArgumentNullException(r)
                : null;
        }

        /// <summary>
        /// Joins base and path with exactly one slash, then applies placeholder/value pairs in
        /// order. Example: ("a/", "/job/{ownerId}/{jobId}", "{ownerId}", "7", "{jobId}", "j1")
        /// gives "a/job/7/j1".
        /// </summary>
        public static string ConstructUrl(string BaseUri, string path, params string[] replacements) {
            // Trimming both sides means "a/" + "/p", "a" + "p" and "a/" + "p" all produce "a/p".
            string url = $"{BaseUri.TrimEnd('/')}/{path.TrimStart('/')}";
            // Replace substitutes every occurrence of a placeholder, and pairs run in sequence, so
            // a value that contains a later placeholder text is itself rewritten. Values are
            // inserted without URL escaping.
            return Enumerable.Where(replacements, (v, i) => i%2==0)
                .Zip(Enumerable.Where(replacements, (v, i) => i%2==1), Tuple.Create)
                .ToList()
                .Aggregate(url, (acc, cur) =>
                    acc.Replace(cur.Item1, cur.Item2));
        }

        /// <summary>
        /// Takes alternating name/value pairs. When tracing is enabled it opens a traced invocation
        /// and returns its id; otherwise it returns an empty Maybe, so the Trace helpers have no id
        /// to report against.
        /// </summary>
        public Maybe<string> StartTracing(string name, params object[] tracingParams) {
            if(ServiceClientTracing.IsEnabled) {
                string invocationId = ServiceClientTracing.NextInvocationId.ToString();
                // Even positions become keys, through ToString, and odd positions become values. A
                // repeated name makes ToDictionary throw, and an unpaired trailing argument is
                // dropped by Zip.
                Dictionary<string, object> tracingParameters = new Dictionary<string, object>(
                    tracingParams
                    .Where((v, i) => i%2==0)
                    .Zip(Enumerable.Where(tracingParams, (v, i) => i%2==1), Tuple.Create)
                    .ToDictionary(x => x.Item1.ToString(), x => x.Item2));
                ServiceClientTracing.Enter(invocationId, this, name, tracingParameters);
                return new Maybe<string>(invocationId);
            }

            // The default Maybe is what every later TraceRequest, TraceResponse, TraceExit and
            // TraceError call receives when tracing is off.
            return default(Maybe<string>);
        }

        /// <summary>
        /// Reports the outgoing request under the invocation id, through Map on the Maybe; the
        /// mapped result is discarded.
        /// </summary>
        public static void TraceRequest(Maybe<string> invocation, HttpRequestMessage httpRequest) {
            var d = invocation.Map<string>(id => {
                ServiceClientTracing.SendRequest(id, httpRequest);
                return id;
            });
        }
        /// <summary>
        /// Reports the received response under the invocation id; the endpoints call it before the
        /// response is interpreted.
        /// </summary>
        public static void TraceResponse(Maybe<string> invocation, HttpResponseMessage httpResponse) {
            var d = invocation.Map<string>(id => {
                ServiceClientTracing.ReceiveResponse(id, httpResponse);
                return id;
            });
        }

        /// <summary>
        /// Closes the trace. A successful result is passed to ServiceClientTracing.Exit and an
        /// exception to ServiceClientTracing.Error, so each invocation ends through exactly one of
        /// them.
        /// </summary>
        public static void TraceExit(Maybe<string> invocation, Union2<Dictionary<string, string>, Exception> result) {
            invocation.Map<string>(id => {
                result.Match<object>(x => {
                    ServiceClientTracing.Exit(id, x);
                    return null;
                }, ex => {
                    ServiceClientTracing.Error(id, ex);
                    return null;
                });
                return id;
            });
        }
        /// <summary>
        /// Same as the dictionary overload, for the JobInfo results produced by JobStatus.
        /// </summary>
        public static void TraceExit(Maybe<string> invocation, Union2<JobInfo, Exception> result) {
            var d = invocation.Map<string>(id => {
                result.Match<object>(x => {
                    ServiceClientTracing.Exit(id, x);
                    return null;
                }, ex => {
                    ServiceClientTracing.Error(id, ex);
                    return null;
                });
                return id;
            });
        }

        /// <summary>
        /// Used when no response was obtained, or when the session lookup failed; it ends the trace
        /// with an error instead of an exit.
        /// </summary>
        public static void TraceError(Maybe<string> invocation, Exception ex) {
            var d = invocation.Map<string>(id => {
                ServiceClientTracing.Error(id, ex);
                return id;
            });
        }

        /// <summary>
        /// Sends a request and returns the response or the exception, so network failures and
        /// cancellation reach callers as values instead of being thrown.
        /// </summary>
        public static async Task<Union2<HttpResponseMessage,Exception>> SendAsync(
           HttpClient httpClient,
           HttpRequestMessage httpRequest,
           CancellationToken cancellationToken,
           HttpCompletionOption httpCompletionOption=HttpCompletionOption.ResponseContentRead
           )
        {
            // Returns early without sending when the token is already cancelled.
            if(cancellationToken.IsCancellationRequested) {
                return new Union2<HttpResponseMessage,Exception>(
                    new OperationCanceledException(
                        cancellationToken));
            }
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context. Any exception from the send, including cancellation mid-flight, is caught
            // below.
            try {
                HttpResponseMessage httpResponseMessage = 
                    (await httpClient
                    .SendAsync(httpRequest, httpCompletionOption, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false));
                return Union2.Of(httpResponseMessage);
            }
            catch(Exception ex) {
                // Non-success HTTP statuses do not land here; they come back as normal responses
                // and are judged later by the CreateResult helpers.
                return new Union2<HttpResponseMessage,Exception>(ex);
            }
        }

        /// <summary>
        /// Uploads a zipped job file and returns the new job id. The id must come back under
        /// "jobId", or a KeyNotFoundException is returned.
        /// </summary>
        public async Task<Union2<string,Exception>> JobUpload(HttpClient httpClient, string filename, Stream file, CancellationToken cancellationToken=default(CancellationToken))
        {
            // Only the stream is required; filename is not checked here and goes straight into the
            // content-disposition header.
            var e = EnsureNonNull(
                file, "file"
            );
            if(e!= null) { return new Union2<string,Exception>(e); }
            // The trace is opened before the session lookup, so a failed lookup is still reported
            // through TraceError.
            Maybe<string> invocationId = this.StartTracing(
                "JobUpload", "file", file, "cancellationToken", cancellationToken);
            // The inner await yields a Union2 of session data or error. Match picks a branch that
            // produces a Task, and the outer await runs that task.
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Union2<string,Exception>>>(
                    async token_data => {
                        // Item1 of the session data fills {ownerId} in the path, and Item2 becomes
                        // the auth token header.
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "POST",
                                MAGNETDataConverterRESTAPI
                                .ConstructUrl(this.BaseUri,
                                    "job/{ownerId}/upload/mjfzip",
                                    "{ownerId}", token_data.Item1
                                ),
                                token_data.Item2);
                        // The file is sent as a single multipart part named "file".
                        var content = new MultipartFormDataContent();
                        var fileContent = new StreamContent(file);
                        // FileName is wrapped in quotes by hand, while FileNameStar carries the
                        // raw name in the header's extended form, so names with non-ASCII
                        // characters still reach the server.
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = "\""+filename+"\"",
                            FileNameStar = filename
                        };
                        // This upload declares a generic binary type, while the code-library and
                        // APL uploads send XML and spreadsheet types.
                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                        content.Add(fileContent);
                        httpRequest.Content = content;
                        TraceRequest(invocationId, httpRequest);
                        // A response is parsed with CreateResultJson and traced on exit before the
                        // job id is extracted, so the trace records the full dictionary.
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Union2<string,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                // Success still requires a "jobId" entry; its absence is turned
                                // into KeyNotFoundException("jobId") instead of a null id.
                                return result.Match<Union2<string,Exception>>(
                                    responseMessage => responseMessage.TryGetValue("jobId", out string jobId) ?
                                        (Union2<string,Exception>) jobId :
                                        (Union2<string,Exception>) new KeyNotFoundException("jobId"),
                                    ex => (Union2<string,Exception>) ex);
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return (Union2<string,Exception>) ex;
                            }
                        );
                    },
                    ex => {
                        // A session lookup failure skips the request entirely; it is wrapped in an
                        // already-completed task to fit the Match signature.
                        TraceError(invocationId, ex);
                        return Task.FromResult((Union2<string,Exception>) ex);
                    }
                );
        }

        /// <summary>
        /// Creates a job from a ProjectTitle sent as JSON and returns the job id found under
        /// "jobId" in the response.
        /// </summary>
        public async Task<Union2<string,Exception>> CreateJob(HttpClient httpClient, ProjectTitle title, CancellationToken cancellationToken=default(CancellationToken))
        {
            Maybe<string> invocationId = this.StartTracing(
                "CreateJob", "title", title, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Union2<string,Exception>>>(
                    async token_data => {
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                            "POST",
                            MAGNETDataConverterRESTAPI
                            .ConstructUrl(this.BaseUri,
                                "job/{ownerId}/mjf",
                                "{ownerId}", token_data.Item1
                            ),
                            token_data.Item2);
                        // The outgoing body uses SerializationSettings: indented, nulls omitted,
                        // and dates written as ISO in UTC.
                        string body = JsonConvert.SerializeObject(title, this.SerializationSettings);
                        httpRequest.Content = new StringContent(
                                body,
                                Encoding.UTF8);
                        // Setting the content type explicitly replaces the plain-text type that
                        // StringContent assigns by default.
                        httpRequest.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Union2<string,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                // As in JobUpload, a success body without "jobId" becomes
                                // KeyNotFoundException("jobId").
                                return result.Match<Union2<string,Exception>>(
                                    responseMessage => responseMessage.TryGetValue("jobId", out string jobId) ?
                                        (Union2<string,Exception>) jobId :
                                        (Union2<string,Exception>) new KeyNotFoundException("jobId"),
                                    ex => (Union2<string,Exception>) ex);
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return (Union2<string,Exception>) ex;
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult((Union2<string,Exception>) ex);
                    }
                );
        }
        
        /// <summary>
        /// Uploads an XML code library into an existing job with PUT. It returns the server's task
        /// id and stored filename as a pair.
        /// </summary>
        public async Task<Union2<Tuple<string,string>,Exception>> CodelibUpload(HttpClient httpClient, string jobId, string filename, Stream file, CancellationToken cancellationToken=default(CancellationToken))
        {
            var e = EnsureNonNull(
                jobId, "jobId",
                file, "file"
            );
            if(e!= null) { return new Union2<Tuple<string,string>,Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                "CodelibUpload", "jobId", jobId, "file", file, "cancellationToken", cancellationToken);
            // Unlike the other endpoints, the session lookup here is given a default token instead
            // of cancellationToken, so only the request and result parsing observe cancellation.
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, default(CancellationToken))
                )
                .Match<Task<Union2<Tuple<string,string>,Exception>>>(
                    async token_data => {
                        // The path takes two placeholder pairs: {ownerId} from the session data
                        // and {jobId} from the caller.
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "PUT",
                                MAGNETDataConverterRESTAPI
                                .ConstructUrl(this.BaseUri,
                                    "job/{ownerId}/{jobId}/CodeLibrary",
                                    "{ownerId}", token_data.Item1, "{jobId}", jobId
                                ),
                                token_data.Item2);
                        var content = new MultipartFormDataContent();
                        var fileContent = new StreamContent(file);
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = "\""+filename+"\"",
                            FileNameStar = filename
                        };
                        // The part is labelled as XML, which is the only difference in the body
                        // from the other file uploads.
                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/xml");
                        content.Add(fileContent);
                        httpRequest.Content = content;
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Union2<Tuple<string,string>,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                // Both "taskId" and "filename" must be present. If either is
                                // missing, a single KeyNotFoundException("taskId/filename") is
                                // returned.
                                return result.Match<Union2<Tuple<string,string>,Exception>>(
                                    responseMessage => (responseMessage.TryGetValue("taskId", out string taskId) && responseMessage.TryGetValue("filename", out string responseFilename)) ?
                                        (Union2<Tuple<string,string>,Exception>) Tuple.Create(taskId, responseFilename) :
                                        (Union2<Tuple<string,string>,Exception>) new KeyNotFoundException("taskId/filename"),
                                    ex => (Union2<Tuple<string,string>,Exception>) ex);
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return (Union2<Tuple<string,string>,Exception>) ex;
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult((Union2<Tuple<string,string>,Exception>) ex);
                    }
                );
        }
        
        /// <summary>
        /// Thin wrapper that chooses the trace name "DwgUpload" and the "DWG" path segment.
        /// </summary>
        public Task<Union2<Tuple<string,string>,Exception>> DwgUpload(HttpClient httpClient, string jobId, string types, string filename, Stream file, string units=null, CancellationToken cancellationToken=default(CancellationToken)) {
            return this.DwgOrDxfUpload("DwgUpload", "DWG", httpClient, jobId, types, filename, file, units, cancellationToken);
        }
        /// <summary>
        /// Thin wrapper that chooses the trace name "DxfUpload" and the "DXF" path segment.
        /// </summary>
        public Task<Union2<Tuple<string,string>,Exception>> DxfUpload(HttpClient httpClient, string jobId, string types, string filename, Stream file, string units=null, CancellationToken cancellationToken=default(CancellationToken)) {
            return this.DwgOrDxfUpload("DxfUpload", "DXF", httpClient, jobId, types, filename, file, units, cancellationToken);
        }

        /// <summary>
        /// Shared body of the DWG and DXF uploads. fileExt becomes the last path segment, and units
        /// and types become query parameters.
        /// </summary>
        private async Task<Union2<Tuple<string,string>,Exception>> DwgOrDxfUpload(string traceName, string fileExt, HttpClient httpClient, string jobId, string types, string filename, Stream file, string units, CancellationToken cancellationToken)
        {
            // types is required here even though a fallback for an empty value is applied below.
            // units may be null and is then simply omitted.
            var e = EnsureNonNull(
                jobId, "jobId",
                types, "types",
                file, "file"
            );
            if(e!= null) { return new Union2<Tuple<string,string>,Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                traceName, "jobId", jobId, "units", units, "types", types, "file", file, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Union2<Tuple<string,string>,Exception>>>(
                    async token_data => {
                        // The doubled braces in the interpolated string produce literal {ownerId}
                        // and {jobId} placeholders for ConstructUrl. The escaped fileExt is the
                        // only part inserted directly.
                        var url = MAGNETDataConverterRESTAPI
                        .ConstructUrl(this.BaseUri,
                            $"job/{{ownerId}}/{{jobId}}/{Uri.EscapeUriString(fileExt)}",
                            "{ownerId}", token_data.Item1, "{jobId}", jobId
                        );

                        // Parameters are escaped individually and joined with "&". units is added
                        // first and only when it was supplied.
                        var query_parameters = new List<string>();
                        if(units != null)
                            query_parameters.Add(
                                String.Format("units={0}", Uri.EscapeDataString(units)));
                        // types is always sent, and an empty string falls back to "PT". Example:
                        // units "m" and types "PT,LN" give "?units=m&types=PT%2CLN".
                        query_parameters.Add(
                                String.Format("types={0}", 
                                    Uri.EscapeDataString(
                                        types == null || String.Join("", types).Length <= 0 ?
                                        "PT" : types
                                    )));

                        // A query string always follows here, because types is always present.
                        url = $"{url}?{String.Join("&", query_parameters)}";

                        
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "PUT",
                                url,
                                token_data.Item2);
                        var content = new MultipartFormDataContent();
                        var fileContent = new StreamContent(file);
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = "\""+filename+"\"",
                            FileNameStar = filename
                        };
                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                        content.Add(fileContent);
                        httpRequest.Content = content;
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Union2<Tuple<string,string>,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                return result.Match<Union2<Tuple<string,string>,Exception>>(
                                    responseMessage => (responseMessage.TryGetValue("taskId", out string taskId) && responseMessage.TryGetValue("filename", out string responseFilename)) ?
                                        (Union2<Tuple<string,string>,Exception>) Tuple.Create(taskId, responseFilename) :
                                        (Union2<Tuple<string,string>,Exception>) new KeyNotFoundException("taskId/filename"),
                                    ex => (Union2<Tuple<string,string>,Exception>) ex);
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return (Union2<Tuple<string,string>,Exception>) ex;
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult((Union2<Tuple<string,string>,Exception>) ex);
                    }
                );
        } 
        
        /// <summary>
        /// Uploads a spreadsheet file into an existing job with PUT. It returns the server's task
        /// id and stored filename, with units as the only optional query value.
        /// </summary>
        public async Task<Union2<Tuple<string,string>,Exception>> AplUpload(HttpClient httpClient, string jobId, string filename, Stream file, string units=null, CancellationToken cancellationToken=default(CancellationToken))
        {
            var e = EnsureNonNull(
                jobId, "jobId",
                file, "file"
            );
            if(e!= null) { return new Union2<Tuple<string,string>,Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                "AplUpload", "jobId", jobId, "units", units, "file", file, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Union2<Tuple<string,string>,Exception>>>(
                    async token_data => {
                        // The path segment is fixed as APL, unlike the DWG and DXF variant, which
                        // builds it from a parameter.
                        var url = MAGNETDataConverterRESTAPI
                        .ConstructUrl(this.BaseUri,
                            "job/{ownerId}/{jobId}/APL",
                            "{ownerId}", token_data.Item1, "{jobId}", jobId
                        );

                        var query_parameters = new List<string>();
                        if(units != null)
                            query_parameters.Add(
                                String.Format("units={0}", Uri.EscapeDataString(units)));

                        // The "?" is appended only when a parameter exists, so with no units the
                        // URL ends at "/APL".
                        if(query_parameters.Count > 0)
                            url = $"{url}?{String.Join("&", query_parameters)}";
                        
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "PUT",
                                url,
                                token_data.Item2);
                        var content = new MultipartFormDataContent();
                        var fileContent = new StreamContent(file);
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = "\""+filename+"\"",
                            FileNameStar = filename
                        };
                        // The part is labelled as a spreadsheet type; the multipart layout is
                        // otherwise identical to the other uploads.
                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.ms-excel");
                        content.Add(fileContent);
                        httpRequest.Content = content;
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Union2<Tuple<string,string>,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                // Requires both "taskId" and "filename" in the success body, as in
                                // the other job-file uploads.
                                return result.Match<Union2<Tuple<string,string>,Exception>>(
                                    responseMessage => (responseMessage.TryGetValue("taskId", out string taskId) && responseMessage.TryGetValue("filename", out string responseFilename)) ?
                                        (Union2<Tuple<string,string>,Exception>) Tuple.Create(taskId, responseFilename) :
                                        (Union2<Tuple<string,string>,Exception>) new KeyNotFoundException("taskId/filename"),
                                    ex => (Union2<Tuple<string,string>,Exception>) ex);
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return (Union2<Tuple<string,string>,Exception>) ex;
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult((Union2<Tuple<string,string>,Exception>) ex);
                    }
                );
        }
        
        /// <summary>
        /// Updates job options through the query string only, with no request body. It returns an
        /// empty Maybe on success or a Maybe holding the error.
        /// </summary>
        public async Task<Maybe<Exception>> SetOptions(HttpClient httpClient, string jobId, string units=null, CancellationToken cancellationToken=default(CancellationToken))
        {
            var e = EnsureNonNull(
                jobId, "jobId"
            );
            if(e!= null) { return new Maybe<Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                "SetOptions", "jobId", jobId, "units", units, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Maybe<Exception>>>(
                    async token_data => {
                        var url = MAGNETDataConverterRESTAPI
                        .ConstructUrl(this.BaseUri,
                            "job/{ownerId}/{jobId}/Options",
                            "{ownerId}", token_data.Item1, "{jobId}", jobId
                        );

                        var query_parameters = new List<string>();
                        if(units != null)
                            query_parameters.Add(
                                String.Format("units={0}", Uri.EscapeDataString(units)));

                        if(query_parameters.Count > 0)
                            url = $"{url}?{String.Join("&", query_parameters)}";

                        // With units null the PUT goes to ".../Options" with no query.
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "PUT",
                                url,
                                token_data.Item2);
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Maybe<Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                // A success body must still parse as a string dictionary, but its
                                // contents are discarded; only the error side is reported.
                                return result.Match<Maybe<Exception>>(
                                    dWSResult=>default(Maybe<Exception>),
                                    ex=>new Maybe<Exception>(ex));
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return new Maybe<Exception>(ex);
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult(new Maybe<Exception>(ex));
                    }
                );
        }
        
       /// <summary>
       /// Deletes a job. It returns an empty Maybe on success, or the exception from validation,
       /// the session lookup, transport or the response.
       /// </summary>
       public async Task<Maybe<Exception>> JobDelete(HttpClient httpClient, string jobId, CancellationToken cancellationToken=default(CancellationToken))
        {
            var e = EnsureNonNull(
                jobId, "jobId"
            );
            if(e!= null) { return new Maybe<Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                "JobDelete", "jobId", jobId, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Maybe<Exception>>>(
                    async token_data => {
                        // Uses the same job path as JobDownload; only the HTTP verb differs.
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "DELETE",
                                MAGNETDataConverterRESTAPI
                                .ConstructUrl(this.BaseUri,
                                    "job/{ownerId}/{jobId}",
                                    "{ownerId}", token_data.Item1, "{jobId}", jobId
                                ),
                                token_data.Item2);
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Maybe<Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                var result = CreateResultJson(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                // Any 200 or 202 with a parsable dictionary body counts as
                                // deleted, whatever the body contains.
                                return result.Match<Maybe<Exception>>(
                                    dWSResult=>default(Maybe<Exception>),
                                    ex=>new Maybe<Exception>(ex));
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return new Maybe<Exception>(ex);
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult(new Maybe<Exception>(ex));
                    }
                );
        }

        /// <summary>
        /// Downloads a job's content as a stream. ResponseHeadersRead lets the call return once
        /// headers arrive, so the body is read through the returned stream.
        /// </summary>
        public async Task<Union2<Stream,Exception>> JobDownload(HttpClient httpClient, string jobId, CancellationToken cancellationToken=default(CancellationToken))
        {
            var e = EnsureNonNull(
                jobId, "jobId"
            );
            if(e!= null) { return new Union2<Stream,Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                "JobDownload", "jobId", jobId, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Union2<Stream,Exception>>>(
                    async token_data => {
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "GET",
                                MAGNETDataConverterRESTAPI
                                .ConstructUrl(this.BaseUri,
                                    "job/{ownerId}/{jobId}",
                                    "{ownerId}", token_data.Item1, "{jobId}", jobId
                                ),
                                token_data.Item2);
                        TraceRequest(invocationId, httpRequest);
                        // With headers-only completion, the body has not been buffered when
                        // CreateResultStream takes the content stream.
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseHeadersRead
                                )
                        ).Match<Union2<Stream,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                // Cancellation and status are checked here, and a failure carries
                                // only the status code.
                                var result = CreateResultStream(httpRequest, httpResponse, cancellationToken);
                                // The trace is closed with an empty dictionary whatever the stream
                                // result was, so stream failures appear as exits, not errors.
                                TraceExit(invocationId, Union2.Of(new Dictionary<string, string>()));
                                return result;
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return new Union2<Stream,Exception>(ex);
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult(new Union2<Stream,Exception>(ex));
                    }
                );
        }
        /// <summary>
        /// Fetches a job's status and deserializes the body into JobInfo. Non-success statuses
        /// return an exception that includes the body.
        /// </summary>
        public async Task<Union2<JobInfo,Exception>> JobStatus(HttpClient httpClient, string jobId, CancellationToken cancellationToken=default(CancellationToken))
        {
            var e = EnsureNonNull(
                jobId, "jobId"
            );
            if(e!= null) { return new Union2<JobInfo,Exception>(e); }
            Maybe<string> invocationId = this.StartTracing(
                "JobStatus", "jobId", jobId, "cancellationToken", cancellationToken);
            return await (
                    await SessionCache.UploadCheck(httpClient, this.AuthUri, cancellationToken)
                )
                .Match<Task<Union2<JobInfo,Exception>>>(
                    async token_data => {
                        // The path is the job path with "/status" appended; the owner id and token
                        // come from the session lookup.
                        var httpRequest = MAGNETDataConverterRESTAPI.httpRequestMessage(
                                "GET",
                                MAGNETDataConverterRESTAPI
                                .ConstructUrl(this.BaseUri,
                                    "job/{ownerId}/{jobId}/status",
                                    "{ownerId}", token_data.Item1, "{jobId}", jobId
                                ),
                                token_data.Item2);
                        TraceRequest(invocationId, httpRequest);
                        return (
                                await MAGNETDataConverterRESTAPI
                                .SendAsync(
                                    httpClient, 
                                    httpRequest, 
                                    cancellationToken, 
                                    HttpCompletionOption.ResponseContentRead
                                )
                        ).Match<Union2<JobInfo,Exception>>(
                            httpResponse => {
                                TraceResponse(invocationId, httpResponse);
                                // CreateResultJobStatus reads the body synchronously, and the
                                // result is passed through unchanged after the exit trace.
                                var result = CreateResultJobStatus(httpRequest, httpResponse, this.DeserializationSettings, cancellationToken);
                                TraceExit(invocationId, result);
                                return result;
                            },
                            ex => {
                                TraceError(invocationId, ex);
                                return new Union2<JobInfo,Exception>(ex);
                            }
                        );
                    },
                    ex => {
                        TraceError(invocationId, ex);
                        return Task.FromResult(new Union2<JobInfo,Exception>(ex));
                    }
                );
        }
    }
}
