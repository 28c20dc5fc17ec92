// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): real HTTP over one HttpClient; results land on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT",
            kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = true })
        { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        CancellationTokenSource cts;
        bool sent, aborted, disposed;

        public string url { get; set; }
        public Uri uri { get => url == null ? null : new Uri(url); set => url = value?.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes { get; private set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { this.uri = uri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                string.IsNullOrEmpty(postData) ? null : new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) { contentType = contentType });
        public static UnityWebRequest Post(string uri, string form) =>
            Post(uri, form == null ? null : EscapeURL(form), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var parts = new List<string>();
            foreach (var kv in formFields ?? new Dictionary<string, string>()) parts.Add(EscapeURL(kv.Key) + "=" + EscapeURL(kv.Value));
            return Post(uri, string.Join("&", parts), "application/x-www-form-urlencoded");
        }
        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));

        public static string EscapeURL(string s) => s == null ? null : System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
        public static string EscapeURL(string s, Encoding e) => s == null ? null : System.Web.HttpUtility.UrlEncode(s, e);
        public static string UnEscapeURL(string s) => s == null ? null : System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
        public static string UnEscapeURL(string s, Encoding e) => s == null ? null : System.Web.HttpUtility.UrlDecode(s, e);

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a header with an empty name");
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            requestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; each request can only be sent once");
            if (disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            sent = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var ctx = SynchronizationContext.Current;
            cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            HttpRequestMessage msg;
            try { msg = BuildMessage(); }
            catch (Exception e) { Finish(op, Result.ConnectionError, 0, null, null, "Cannot resolve destination host: " + e.Message); return op; }
            var token = cts.Token;
            EngineHost.BeginWork();
            Task.Run(async () =>
            {
                Action apply;
                try
                {
                    using var resp = await client.SendAsync(msg, token).ConfigureAwait(false);
                    var body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    int code = (int)resp.StatusCode;
                    apply = code >= 400
                        ? () => Finish(op, Result.ProtocolError, code, headers, body, $"HTTP/1.1 {code} {resp.ReasonPhrase}")
                        : () => Finish(op, Result.Success, code, headers, body, null);
                }
                catch (OperationCanceledException)
                {
                    apply = () => Finish(op, Result.ConnectionError, 0, null, null, aborted ? "Request aborted" : "Request timeout");
                }
                catch (Exception e)
                {
                    string m = e is HttpRequestException hre && hre.HttpRequestError == HttpRequestError.NameResolutionError
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                    apply = () => Finish(op, Result.ConnectionError, 0, null, null, m);
                }
                finally { msg.Dispose(); }
                void Run() { try { apply(); } finally { EngineHost.EndWork(); } }
                if (ctx != null) ctx.Post(_ => Run(), null); else Run();
            });
            return op;
        }

        HttpRequestMessage BuildMessage()
        {
            var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), new Uri(url, UriKind.Absolute));
            if (uploadHandler?.data != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data);
                string ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
            }
            foreach (var h in requestHeaders)
            {
                if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    if (msg.Content != null && !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return msg;
        }

        void Finish(UnityWebRequestAsyncOperation op, Result r, long code, Dictionary<string, string> headers, byte[] body, string err)
        {
            responseCode = code;
            responseHeaders = headers;
            downloadedBytes = (ulong)(body?.Length ?? 0);
            if (downloadHandler != null && !disposed)
            {
                downloadHandler.ReceiveData(body ?? Array.Empty<byte>());
                if (r == Result.Success)
                {
                    string dhErr = downloadHandler.Complete();
                    if (dhErr != null) { r = Result.DataProcessingError; err = dhErr; }
                }
            }
            result = r;
            error = err;
            isDone = true;
            op.SetDone();
        }

        public void Abort()
        {
            if (isDone || cts == null) return;
            aborted = true;
            cts.Cancel();
        }

        public void Dispose()
        {
            if (disposed) return;
            Abort();
            disposed = true;
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }
}
