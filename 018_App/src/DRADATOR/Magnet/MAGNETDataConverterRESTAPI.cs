/*
 * Wraps a set of HTTP conversion endpoints in a ServiceClient-derived client that returns Union2
 * or Maybe values instead of throwing for expected failures. Each public operation checks its
 * required arguments with ValidateNotNullArguments, opens an optional trace with StartTrace, and
 * fetches a token pair from TokenService.auth against RootUrl. A private sender then builds the
 * URL with JoinUrl, creates the request with CreateRequestMessage, attaches multipart, JSON or no
 * content, and sends it through SendRequestAsync. The response is parsed into a string dictionary,
 * a JobInfo or a stream, and reduced to the caller's result shape. The JSON settings built in the
 * constructor and the trace invocation id are shared by all of these steps.
 */
namespace DRADATOR.Magnet
{
    using App;
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using SharedUtils;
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


    /// <summary>
    /// MAGNET* Data Converter REST API</summary>
    /// <remarks>
    /// The MAGNET Data Converter Web API is a bundle of converter REST web services,
    /// that provides functions to convert data in different format
    /// </remarks>
    public class MAGNETDataConverterRESTAPI : ServiceClient<MAGNETDataConverterRESTAPI>
    {
        /// <summary>
        /// The constructor sets this from a resource string; it prefixes every endpoint URL and
        /// RootUrl, and since it is publicly settable a change affects every later call.
        /// </summary>
        public string BaseUri { get; set; }
        /// <summary>
        /// Computed again on each read from the current BaseUri, so it follows later changes to
        /// BaseUri; every public operation passes it to TokenService.auth.
        /// </summary>
        public string RootUrl
        {
            get
            {

                return JoinUrl(this.BaseUri, EmbeddedResourceLoader.GetString(2334));
            }
        }

        /// <summary>
        /// Gets or sets json serialization settings.
        /// </summary>
        public JsonSerializerSettings SerializationSettings { get; private set; }
        /// <summary>
        /// Gets or sets json deserialization settings.
        /// </summary>
        public JsonSerializerSettings DeserializationSettings { get; private set; }

        /// <summary>
        /// Initializes a new instance of the MAGNETDataConverterRESTAPI class.
        /// </summary>
        /// <param name='rootHandler'>
        /// Optional. The http client handler used to handle http transport.
        /// </param>
        /// <param name='handlers'>
        /// Optional. The delegating handlers to add to the http client pipeline.
        /// </param>
        public MAGNETDataConverterRESTAPI(HttpClientHandler rootHandler, params DelegatingHandler[] handlers) : base(rootHandler, handlers)
        {
            // Initialize must run before any operation, because SendModelRequestAsync and the
            // response parsers read the settings objects it creates.
            this.BaseUri = EmbeddedResourceLoader.GetString(2482);
            Initialize();
        }
        private void Initialize()
        {
            // Used only by SendModelRequestAsync: indented output, ISO dates normalised to UTC,
            // null members omitted, PropertyFilterResolver choosing the members written, and
            // TimeSpanConverter handling TimeSpan values.
            SerializationSettings = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Serialize,
                ContractResolver = new PropertyFilterResolver(),
                Converters = new List<Newtonsoft.Json.JsonConverter>
                    {
                        new TimeSpanConverter()
                    }
            };
            // Matches the serialization settings except for Formatting; ReadDictionaryResponse and
            // GetModelRequestAsync pass it to the parsers.
            DeserializationSettings = new JsonSerializerSettings
            {
                DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Serialize,
                ContractResolver = new PropertyFilterResolver(),
                Converters = new List<Newtonsoft.Json.JsonConverter>
                    {
                        new TimeSpanConverter()
                    }
            };
        }

        /// <summary>
        /// The verb is any string given to HttpMethod. The auth header is added only for a
        /// non-empty token, so a null or empty token gives a request with no auth header.
        /// TryAddWithoutValidation passes the token through without header-format checks.
        /// </summary>
        public static HttpRequestMessage CreateRequestMessage(string method, string url, string token)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);

            if (!string.IsNullOrEmpty(token))
                request.Headers.TryAddWithoutValidation("X-Magnet-Auth", token);

            return request;
        }

        /// <summary>
        /// Only 200 and 202 count as success, so other 2xx codes such as 201 or 204 take the error
        /// branch in the three Parse methods.
        /// </summary>
        public static bool IsSuccessStatus(HttpStatusCode statusCode) => statusCode == HttpStatusCode.OK ||
                                                                         statusCode == HttpStatusCode.Accepted;

        /// <summary>
        /// Cancellation is checked first and returned as an OperationCanceledException value rather
        /// than thrown. The body is read to a string by waiting on the read task, and it is read on
        /// both paths, so an error result carries the status code and the full body text. On
        /// success the body must be a JSON object of string values; DeserializeObject throws on
        /// other shapes, and nothing here catches that.
        /// </summary>
        public static Union2<Dictionary<string, string>, Exception>
            ParseDictionaryResponse(HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, JsonSerializerSettings settings, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return new OperationCanceledException(cancellationToken);

            var statusCode = httpResponseMessage.StatusCode;
            var responseContent = httpResponseMessage.Content.ReadAsStringAsync().Result;

            if (IsSuccessStatus(statusCode))
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(responseContent, settings);
            else
                return new Exception($"Http status code {statusCode}, request content: {responseContent}");
        }

        /// <summary>
        /// Same steps as ParseDictionaryResponse, but a success body is deserialized as a single
        /// JobInfo with the given settings.
        /// </summary>
        public static Union2<JobInfo, Exception>
            ParseModelResponse(HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, JsonSerializerSettings settings, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return new OperationCanceledException(cancellationToken);

            var statusCode = httpResponseMessage.StatusCode;
            var responseContent = httpResponseMessage.Content.ReadAsStringAsync().Result;

            if (IsSuccessStatus(statusCode))
                return JsonConvert.DeserializeObject<JobInfo>(responseContent, settings);
            else
                return new Exception($"Http status code {statusCode}, request content: {responseContent}");
        }

        /// <summary>
        /// Unlike the other parsers, the body is not read on failure, so the error text holds only
        /// the status code. On success the content stream itself is returned; GetStreamRequestAsync
        /// sends with ResponseHeadersRead, so this stream reads the body as it arrives rather than
        /// from a buffer.
        /// </summary>
        public static Union2<Stream, Exception> ParseStreamResponse(HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return new OperationCanceledException(cancellationToken);

            var statusCode = httpResponseMessage.StatusCode;
            
            if (IsSuccessStatus(statusCode))
                return httpResponseMessage.Content.ReadAsStreamAsync().Result;
            else
                return new Exception($"Http status code {statusCode}");
        }

        #region Helper Methods

        /// <summary>
        /// Arguments alternate value, name. Example: (null, "a", x, "b", null, "c") pairs as
        /// (null,"a"), (x,"b"), (null,"c"), keeps the null ones and joins their names into "a, c",
        /// which becomes the ArgumentNullException parameter name. If nothing is null the joined
        /// string is empty and null is returned. With an odd count, Zip drops the trailing value.
        /// </summary>
        public static ArgumentNullException ValidateNotNullArguments(params object[] values)
        {
            var parameterValues = values.Where((value, index) => index % 2 == 0);
            var parameterNames = values.Where((value, index) => index % 2 == 1);
            var parameters = parameterValues.Zip(parameterNames, Tuple.Create).Where(x => x.Item1 == null);
            var result = parameters.Aggregate("", (current, item) => $"{current}{(current.Length > 0 ? ", " : "")}{item.Item2}");

            if (!string.IsNullOrEmpty(result))
                return new ArgumentNullException(result);

            return null;
        }

        /// <summary>
        /// The base loses trailing slashes and the path loses leading slashes before they are
        /// joined with a resource separator. The values are then read as placeholder/replacement
        /// pairs, applied in order with string.Replace, so every occurrence is replaced. Example:
        /// path "jobs/P1/P2" with values ("P1","7","P2","9") ends in "jobs/7/9". A trailing
        /// unpaired value is ignored, and a null baseUri or text throws from the Trim call.
        /// </summary>
        public static string JoinUrl(string baseUri, string text, params string[] values)
        {
            var x = string.Join(EmbeddedResourceLoader.GetString(2408), new[] { baseUri.TrimEnd('/'), text.TrimStart('/') });

            var parameters = values.Where((value, index) => index % 2 == 0).ToList();
            var parameterValues = values.Where((value, index) => index % 2 == 1).ToList();
            var parameterList = parameters.Zip(parameterValues, Tuple.Create).ToList();

            return parameterList.Aggregate(x, (seed, item) => seed.Replace(item.Item1, item.Item2));
        }

        /// <summary>
        /// Does nothing unless ServiceClientTracing is enabled. Arguments alternate name, value,
        /// and ToDictionary keys them by name, so a repeated or null name throws. The invocation id
        /// is returned inside a Maybe, and every later Attach helper and TraceFailure reports to
        /// ServiceClientTracing through that same id; an empty Maybe is returned when tracing is
        /// off.
        /// </summary>
        public Maybe<string> StartTrace(string operationName, params object[] values)
        {
            if (ServiceClientTracing.IsEnabled)
            {
                var invocationId = ServiceClientTracing.NextInvocationId.ToString();
                var names = values.Where((value, index) => index % 2 == 0);
                var parameters = values.Where((value, index) => index % 2 == 1);
                ServiceClientTracing.Enter(invocationId, this, operationName, names.Zip(parameters, Tuple.Create).ToDictionary(x => x.Item1.ToString(), x => x.Item2));
                return new Maybe<string>(invocationId);
            }

            return new Maybe<string>();
        }
        /// <summary>
        /// Map is used only for its side effect here, and the mapped value is discarded; the same
        /// holds for the other Attach helpers.
        /// </summary>
        public static void AttachTraceRequest(Maybe<string> trace, HttpRequestMessage request)
        {
            trace.Map(invocationId =>
            {
                ServiceClientTracing.SendRequest(invocationId, request);
                return invocationId;
            });
        }
        /// <summary>
        /// Called after a response arrives and before it is parsed, so the trace sees the raw
        /// response even if parsing later fails.
        /// </summary>
        public static void AttachTraceResponse(Maybe<string> trace, HttpResponseMessage response)
        {
            trace.Map(invocationId =>
            {
                ServiceClientTracing.ReceiveResponse(invocationId, response);
                return invocationId;
            });
        }
        /// <summary>
        /// Passes the whole Union2, success or error, to Exit; parse failures are therefore
        /// recorded as the exit value rather than through Error.
        /// </summary>
        public static void AttachTraceDictionaryResult(Maybe<string> trace, Union2<Dictionary<string, string>, Exception> result)
        {
            trace.Map(invocationId =>
            {
                ServiceClientTracing.Exit(invocationId, result);
                return invocationId;
            });
        }
        /// <summary>
        /// Overload taking a JobInfo result; GetModelRequestAsync uses it to close its trace in the
        /// same way.
        /// </summary>
        public static void AttachTraceDictionaryResult(Maybe<string> trace, Union2<JobInfo, Exception> result)
        {
            trace.Map(invocationId =>
            {
                ServiceClientTracing.Exit(invocationId, result);
                return invocationId;
            });
        }
        /// <summary>
        /// Reports auth and transport failures; TraceFailure calls it before wrapping the error.
        /// </summary>
        public static void AttachTraceError(Maybe<string> trace, Exception error)
        {
            trace.Map(invocationId =>
            {
                ServiceClientTracing.Error(invocationId, error);
                return invocationId;
            });
        }

        /// <summary>
        /// Cancellation is checked before sending. Any exception from SendAsync, including
        /// transport failures and cancellation during the send, is returned as a value, so the send
        /// never throws to its caller. The completion option defaults to reading the whole body;
        /// only the stream download passes ResponseHeadersRead.
        /// </summary>
        public static async Task<Union2<HttpResponseMessage, Exception>> SendRequestAsync(HttpClient httpClient, HttpRequestMessage httpRequestMessage, CancellationToken cancellationToken, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead)
        {
            if (cancellationToken.IsCancellationRequested)
                return new OperationCanceledException(cancellationToken);

            try
            {
                return await httpClient
                    .SendAsync(httpRequestMessage, httpCompletionOption, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Records the error on the trace and wraps it as the failure side of a Union2 for
        /// whichever result type the caller expects.
        /// </summary>
        private static Union2<T, Exception> TraceFailure<T>(Maybe<string> trace, Exception error)
        {
            AttachTraceError(trace, error);
            return new Union2<T, Exception>(error);
        }

        /// <summary>
        /// Form for operations whose result is Maybe&lt;Exception&gt;, where a filled Maybe means
        /// failure and an empty one means success.
        /// </summary>
        private static Maybe<Exception> TraceFailure(Maybe<string> trace, Exception error)
        {
            AttachTraceError(trace, error);
            return new Maybe<Exception>(error);
        }

        /// <summary>
        /// The order is fixed: record the response, parse with DeserializationSettings, then close
        /// the trace with the parsed result, so every parsed outcome reaches Exit.
        /// </summary>
        private Union2<Dictionary<string, string>, Exception> ReadDictionaryResponse(Maybe<string> trace, HttpRequestMessage request, HttpResponseMessage response, CancellationToken cancellationToken)
        {
            AttachTraceResponse(trace, response);
            var result = ParseDictionaryResponse(request, response, DeserializationSettings, cancellationToken);
            AttachTraceDictionaryResult(trace, result);
            return result;
        }

        /// <summary>
        /// The success dictionary must contain the key "inputFile"; otherwise a
        /// KeyNotFoundException naming that key is returned, and it is not sent to the trace.
        /// </summary>
        private static Union2<string, Exception> ExtractStringResult(Dictionary<string, string> values)
        {
            string value;
            if (!values.TryGetValue("inputFile", out value))
                return new KeyNotFoundException("inputFile");

            return value;
        }

        /// <summary>
        /// Both resource-named keys must be present, and they become Item1 and Item2 of the tuple
        /// in that order. If either is missing, one KeyNotFoundException with a resource message is
        /// returned.
        /// </summary>
        private static Union2<Tuple<string, string>, Exception> ExtractTupleResult(Dictionary<string, string> values)
        {
            string first;
            string second;
            if (!values.TryGetValue(EmbeddedResourceLoader.GetString(7830), out first) || !values.TryGetValue(EmbeddedResourceLoader.GetString(7843), out second))
                return new KeyNotFoundException(EmbeddedResourceLoader.GetString(7860));

            return Tuple.Create(first, second);
        }

        #endregion

        /// <summary>
        /// Only contentStream is checked for null, so contentName is not checked. Both branches of
        /// the token Match produce a Task, so one await covers the send and the already-completed
        /// failure path.
        /// </summary>
        public async Task<Union2<string, Exception>> UploadStreamAsync(HttpClient httpClient, string contentName, Stream contentStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(contentStream, "contentStream");
            if (validationError != null)
                return new Union2<string, Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(2411), "contentStream", contentStream, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Union2<string, Exception>>>(
                token => SendUploadStreamAsync(trace, httpClient, contentName, contentStream, token, cancellationToken),
                error => Task.FromResult(TraceFailure<string>(trace, error)));
        }

        /// <summary>
        /// The path's placeholder is replaced by token.Item1 and token.Item2 goes into the auth
        /// header. The body is a single multipart part named "contentStream": FileName places
        /// contentName between two copies of one resource string, and FileNameStar carries
        /// contentName as given. On success the response dictionary is reduced to its "inputFile"
        /// value.
        /// </summary>
        private async Task<Union2<string, Exception>> SendUploadStreamAsync(Maybe<string> trace, HttpClient httpClient, string contentName, Stream contentStream, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(9722), EmbeddedResourceLoader.GetString(9777), token.Item1);
            var request = CreateRequestMessage(EmbeddedResourceLoader.GetString(9796), url, token.Item2);

            var httpContent = new MultipartFormDataContent();
            var streamContent = new StreamContent(contentStream);
            var disposition = new ContentDispositionHeaderValue("form-data");
            disposition.Name = "contentStream";
            disposition.FileName = EmbeddedResourceLoader.GetString(9824) + contentName + EmbeddedResourceLoader.GetString(9824);
            disposition.FileNameStar = contentName;
            streamContent.Headers.ContentDisposition = disposition;
            streamContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
            httpContent.Add(streamContent);
            request.Content = httpContent;

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            // Transport errors are traced through TraceFailure; a parse failure is passed on
            // unchanged because ReadDictionaryResponse has already closed the trace with it.
            return response.Match<Union2<string, Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Union2<string, Exception>>(ExtractStringResult, error => new Union2<string, Exception>(error)),
                error => TraceFailure<string>(trace, error));
        }

        /// <summary>
        /// The model is not checked for null and goes straight to serialization; the token step and
        /// result handling match UploadStreamAsync.
        /// </summary>
        public async Task<Union2<string, Exception>> SendModelAsync(HttpClient httpClient, TitleRecord model, CancellationToken cancellationToken = default(CancellationToken))
        {
            var trace = StartTrace(EmbeddedResourceLoader.GetString(7992), EmbeddedResourceLoader.GetString(8011), model, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Union2<string, Exception>>>(
                token => SendModelRequestAsync(trace, httpClient, model, token, cancellationToken),
                error => Task.FromResult(TraceFailure<string>(trace, error)));
        }

        private async Task<Union2<string, Exception>> SendModelRequestAsync(Maybe<string> trace, HttpClient httpClient, TitleRecord model, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(9876), EmbeddedResourceLoader.GetString(9777), token.Item1);
            var request = CreateRequestMessage(EmbeddedResourceLoader.GetString(9796), url, token.Item2);

            // StringContent starts with a plain-text UTF-8 content type, so the next line replaces
            // it with a media type parsed from a resource string; the charset of the encoded body
            // stays UTF-8.
            var body = JsonConvert.SerializeObject(model, SerializationSettings);
            request.Content = new StringContent(body, Encoding.UTF8);
            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(EmbeddedResourceLoader.GetString(9911));

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            return response.Match<Union2<string, Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Union2<string, Exception>>(ExtractStringResult, error => new Union2<string, Exception>(error)),
                error => TraceFailure<string>(trace, error));
        }

        /// <summary>
        /// Requires both inputFile and contentStream; the success value is the key pair taken by
        /// ExtractTupleResult rather than a single string.
        /// </summary>
        public async Task<Union2<Tuple<string, string>, Exception>> UploadNamedFileAsync(HttpClient httpClient, string inputFile, string contentName, Stream contentStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile", contentStream, "contentStream");
            if (validationError != null)
                return new Union2<Tuple<string, string>, Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(7965), "inputFile", inputFile, "contentStream", contentStream, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, default(CancellationToken));

            return await credentials.Match<Task<Union2<Tuple<string, string>, Exception>>>(
                token => SendNamedFileAsync(trace, httpClient, inputFile, contentName, contentStream, token, cancellationToken),
                error => Task.FromResult(TraceFailure<Tuple<string, string>>(trace, error)));
        }

        /// <summary>
        /// The URL has two placeholder pairs, one replaced by token.Item1 and one by inputFile. The
        /// multipart part is built as in SendUploadStreamAsync except that its content type comes
        /// from a resource string, and the method is fixed to POST.
        /// </summary>
        private async Task<Union2<Tuple<string, string>, Exception>> SendNamedFileAsync(Maybe<string> trace, HttpClient httpClient, string inputFile, string contentName, Stream contentStream, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(9974), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);
            var request = CreateRequestMessage("POST", url, token.Item2);

            var httpContent = new MultipartFormDataContent();
            var streamContent = new StreamContent(contentStream);
            var disposition = new ContentDispositionHeaderValue("form-data");
            disposition.Name = "contentStream";
            disposition.FileName = EmbeddedResourceLoader.GetString(9824) + contentName + EmbeddedResourceLoader.GetString(9824);
            disposition.FileNameStar = contentName;
            streamContent.Headers.ContentDisposition = disposition;
            streamContent.Headers.ContentType = new MediaTypeHeaderValue(EmbeddedResourceLoader.GetString(10063));
            httpContent.Add(streamContent);
            request.Content = httpContent;

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            return response.Match<Union2<Tuple<string, string>, Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Union2<Tuple<string, string>, Exception>>(ExtractTupleResult, error => new Union2<Tuple<string, string>, Exception>(error)),
                error => TraceFailure<Tuple<string, string>>(trace, error));
        }

        /// <summary>
        /// Supplies a fixed trace name and a resource path segment; all validation and sending
        /// happen in SendFileAsync.
        /// </summary>
        public Task<Union2<Tuple<string, string>, Exception>> PostFileAsync(HttpClient httpClient, string inputFile, string property, string contentName, Stream contentStream, string filename = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendFileAsync("(POST) ConvertTextStringJsonToGTPWellFormedCSV", EmbeddedResourceLoader.GetString(2449), httpClient, inputFile, property, contentName, contentStream, filename, cancellationToken);
        }

        /// <summary>
        /// Differs from PostFileAsync only in the trace name and path segment it passes on.
        /// </summary>
        public Task<Union2<Tuple<string, string>, Exception>> PutFileAsync(HttpClient httpClient, string inputFile, string property, string contentName, Stream contentStream, string filename = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendFileAsync(EmbeddedResourceLoader.GetString(2456), EmbeddedResourceLoader.GetString(2475), httpClient, inputFile, property, contentName, contentStream, filename, cancellationToken);
        }

        /// <summary>
        /// Requires inputFile, property and contentStream; filename is optional and still recorded
        /// in the trace arguments.
        /// </summary>
        private async Task<Union2<Tuple<string, string>, Exception>> SendFileAsync(string operationName, string pathSegment, HttpClient httpClient, string inputFile, string property, string contentName, Stream contentStream, string filename, CancellationToken cancellationToken)
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile", property, "property", contentStream, "contentStream");
            if (validationError != null)
                return new Union2<Tuple<string, string>, Exception>(validationError);

            var trace = StartTrace(operationName, "inputFile", inputFile, "filename", filename, "property", property, "contentStream", contentStream, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Union2<Tuple<string, string>, Exception>>>(
                token => SendFileRequestAsync(trace, pathSegment, httpClient, inputFile, property, contentName, contentStream, filename, token, cancellationToken),
                error => Task.FromResult(TraceFailure<Tuple<string, string>>(trace, error)));
        }

        /// <summary>
        /// The path is a resource prefix plus the lowercased segment, and placeholders are replaced
        /// before the query is appended, so query text is never touched by Replace. filedisplayname
        /// is added only when filename is non-null, and an empty filename still adds
        /// "filedisplayname=". property is always sent and falls back to a resource default when
        /// empty. Example: filename "a b.csv" and property "x" give
        /// "?filedisplayname=a%20b.csv&amp;property=x".
        /// </summary>
        private async Task<Union2<Tuple<string, string>, Exception>> SendFileRequestAsync(Maybe<string> trace, string pathSegment, HttpClient httpClient, string inputFile, string property, string contentName, Stream contentStream, string filename, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(10094) + pathSegment.ToLowerInvariant(), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);

            var query = new List<string>();
            if (filename != null)
                query.Add($"filedisplayname={Uri.EscapeDataString(filename)}");
            query.Add($"property={Uri.EscapeDataString(property != null && property.Length > 0 ? property : EmbeddedResourceLoader.GetString(3137))}");
            url = $"{url}?{string.Join("&", query)}";

            var request = CreateRequestMessage("POST", url, token.Item2);

            var httpContent = new MultipartFormDataContent();
            var streamContent = new StreamContent(contentStream);
            var disposition = new ContentDispositionHeaderValue("form-data");
            disposition.Name = "contentStream";
            disposition.FileName = EmbeddedResourceLoader.GetString(9824) + contentName + EmbeddedResourceLoader.GetString(9824);
            disposition.FileNameStar = contentName;
            streamContent.Headers.ContentDisposition = disposition;
            streamContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
            httpContent.Add(streamContent);
            request.Content = httpContent;

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            return response.Match<Union2<Tuple<string, string>, Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Union2<Tuple<string, string>, Exception>>(ExtractTupleResult, error => new Union2<Tuple<string, string>, Exception>(error)),
                error => TraceFailure<Tuple<string, string>>(trace, error));
        }

        /// <summary>
        /// Like UploadNamedFileAsync but with an optional display name that becomes a query
        /// parameter.
        /// </summary>
        public async Task<Union2<Tuple<string, string>, Exception>> UploadFileWithOptionsAsync(HttpClient httpClient, string inputFile, string contentName, Stream contentStream, string filename = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile", contentStream, "contentStream");
            if (validationError != null)
                return new Union2<Tuple<string, string>, Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(7900), "inputFile", inputFile, "filename", filename, "contentStream", contentStream, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Union2<Tuple<string, string>, Exception>>>(
                token => SendFileWithOptionsAsync(trace, httpClient, inputFile, contentName, contentStream, filename, token, cancellationToken),
                error => Task.FromResult(TraceFailure<Tuple<string, string>>(trace, error)));
        }

        private async Task<Union2<Tuple<string, string>, Exception>> SendFileWithOptionsAsync(Maybe<string> trace, HttpClient httpClient, string inputFile, string contentName, Stream contentStream, string filename, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(10183), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);

            var query = new List<string>();
            if (filename != null)
                query.Add($"filedisplayname={Uri.EscapeDataString(filename)}");
            // The question mark is added only when a query item exists, so a null filename leaves
            // the URL with no query string.
            if (query.Count > 0)
                url = $"{url}?{string.Join("&", query)}";

            var request = CreateRequestMessage("POST", url, token.Item2);

            var httpContent = new MultipartFormDataContent();
            var streamContent = new StreamContent(contentStream);
            var disposition = new ContentDispositionHeaderValue("form-data");
            disposition.Name = "contentStream";
            disposition.FileName = EmbeddedResourceLoader.GetString(9824) + contentName + EmbeddedResourceLoader.GetString(9824);
            disposition.FileNameStar = contentName;
            streamContent.Headers.ContentDisposition = disposition;
            streamContent.Headers.ContentType = new MediaTypeHeaderValue(EmbeddedResourceLoader.GetString(10234));
            httpContent.Add(streamContent);
            request.Content = httpContent;

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            return response.Match<Union2<Tuple<string, string>, Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Union2<Tuple<string, string>, Exception>>(ExtractTupleResult, error => new Union2<Tuple<string, string>, Exception>(error)),
                error => TraceFailure<Tuple<string, string>>(trace, error));
        }

        /// <summary>
        /// Uses the same trace operation name as UploadFileWithOptionsAsync. The result is an empty
        /// Maybe on success and a filled one on any failure.
        /// </summary>
        public async Task<Maybe<Exception>> SendEmptyAsync(HttpClient httpClient, string inputFile, string filename = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile");
            if (validationError != null)
                return new Maybe<Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(7900), "inputFile", inputFile, "filename", filename, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Maybe<Exception>>>(
                token => SendEmptyRequestAsync(trace, httpClient, inputFile, filename, token, cancellationToken),
                error => Task.FromResult(TraceFailure(trace, error)));
        }

        /// <summary>
        /// The POST carries no content. A success body is still parsed as a string dictionary and
        /// then discarded, so a 200 or 202 whose body is not such a JSON object does not give an
        /// empty result.
        /// </summary>
        private async Task<Maybe<Exception>> SendEmptyRequestAsync(Maybe<string> trace, HttpClient httpClient, string inputFile, string filename, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(10283), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);

            var query = new List<string>();
            if (filename != null)
                query.Add($"filedisplayname={Uri.EscapeDataString(filename)}");
            if (query.Count > 0)
                url = $"{url}?{string.Join("&", query)}";

            var request = CreateRequestMessage("POST", url, token.Item2);

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            // Only success or failure matters here, so a parsed dictionary becomes an empty Maybe
            // and any error becomes a filled one.
            return response.Match<Maybe<Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Maybe<Exception>>(values => default(Maybe<Exception>), error => new Maybe<Exception>(error)),
                error => TraceFailure(trace, error));
        }

        /// <summary>
        /// Only inputFile is required; success and failure are reported as in SendEmptyAsync.
        /// </summary>
        public async Task<Maybe<Exception>> SendIdAsync(HttpClient httpClient, string inputFile, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile");
            if (validationError != null)
                return new Maybe<Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(8033), "inputFile", inputFile, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Maybe<Exception>>>(
                token => SendIdRequestAsync(trace, httpClient, inputFile, token, cancellationToken),
                error => Task.FromResult(TraceFailure(trace, error)));
        }

        /// <summary>
        /// Uses the same path resource as GetStreamRequestAsync but a different verb resource, and
        /// sends no body.
        /// </summary>
        private async Task<Maybe<Exception>> SendIdRequestAsync(Maybe<string> trace, HttpClient httpClient, string inputFile, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(10342), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);
            var request = CreateRequestMessage(EmbeddedResourceLoader.GetString(10385), url, token.Item2);

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            return response.Match<Maybe<Exception>>(
                message => ReadDictionaryResponse(trace, request, message, cancellationToken)
                    .Match<Maybe<Exception>>(values => default(Maybe<Exception>), error => new Maybe<Exception>(error)),
                error => TraceFailure(trace, error));
        }

        /// <summary>
        /// Only inputFile is required; on success the caller receives the live response body
        /// stream.
        /// </summary>
        public async Task<Union2<Stream, Exception>> GetStreamAsync(HttpClient httpClient, string inputFile, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile");
            if (validationError != null)
                return new Union2<Stream, Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(8052), "inputFile", inputFile, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Union2<Stream, Exception>>>(
                token => GetStreamRequestAsync(trace, httpClient, inputFile, token, cancellationToken),
                error => Task.FromResult(TraceFailure<Stream>(trace, error)));
        }

        /// <summary>
        /// ResponseHeadersRead makes the send finish once headers arrive, so the body is read later
        /// through the returned stream. The result goes to ParseStreamResponse directly rather than
        /// through ReadDictionaryResponse, so no JSON parsing takes place.
        /// </summary>
        private async Task<Union2<Stream, Exception>> GetStreamRequestAsync(Maybe<string> trace, HttpClient httpClient, string inputFile, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(10342), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);
            var request = CreateRequestMessage(EmbeddedResourceLoader.GetString(10398), url, token.Item2);

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseHeadersRead);

            return response.Match<Union2<Stream, Exception>>(
                message =>
                {
                    AttachTraceResponse(trace, message);
                    return ParseStreamResponse(request, message, cancellationToken);
                },
                error => TraceFailure<Stream>(trace, error));
        }

        /// <summary>
        /// Uses the same trace operation name as GetStreamAsync, but returns the body deserialized
        /// as a JobInfo.
        /// </summary>
        public async Task<Union2<JobInfo, Exception>> GetModelAsync(HttpClient httpClient, string inputFile, CancellationToken cancellationToken = default(CancellationToken))
        {
            var validationError = ValidateNotNullArguments(inputFile, "inputFile");
            if (validationError != null)
                return new Union2<JobInfo, Exception>(validationError);

            var trace = StartTrace(EmbeddedResourceLoader.GetString(8052), "inputFile", inputFile, "cancellationToken", cancellationToken);
            var credentials = await TokenService.auth(httpClient, RootUrl, cancellationToken);

            return await credentials.Match<Task<Union2<JobInfo, Exception>>>(
                token => GetModelRequestAsync(trace, httpClient, inputFile, token, cancellationToken),
                error => Task.FromResult(TraceFailure<JobInfo>(trace, error)));
        }

        /// <summary>
        /// The path comes from its own resource string, while the verb resource is the same one
        /// GetStreamRequestAsync uses. The full body is buffered before parsing.
        /// </summary>
        private async Task<Union2<JobInfo, Exception>> GetModelRequestAsync(Maybe<string> trace, HttpClient httpClient, string inputFile, Tuple<string, string> token, CancellationToken cancellationToken)
        {
            var url = JoinUrl(BaseUri, EmbeddedResourceLoader.GetString(10405), EmbeddedResourceLoader.GetString(9777), token.Item1, EmbeddedResourceLoader.GetString(10041), inputFile);
            var request = CreateRequestMessage(EmbeddedResourceLoader.GetString(10398), url, token.Item2);

            AttachTraceRequest(trace, request);

            var response = await SendRequestAsync(httpClient, request, cancellationToken, HttpCompletionOption.ResponseContentRead);

            return response.Match<Union2<JobInfo, Exception>>(
                message =>
                {
                    // Same order as ReadDictionaryResponse: record the response, parse with
                    // DeserializationSettings, then close the trace with the JobInfo result.
                    AttachTraceResponse(trace, message);
                    var result = ParseModelResponse(request, message, DeserializationSettings, cancellationToken);
                    AttachTraceDictionaryResult(trace, result);
                    return result;
                },
                error => TraceFailure<JobInfo>(trace, error));
        }
    }

}
