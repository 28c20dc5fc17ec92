// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): real HTTP over one HttpClient; results land on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// This adds nothing to AsyncOperation, while Unity's UnityWebRequestAsyncOperation also gives
    /// back the request through its webRequest property.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";

        /// <summary>
        /// No timeout property exists here and the client never times out, while Unity's
        /// UnityWebRequest has a timeout property in seconds in which 0 means no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = true })
        { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        CancellationTokenSource cts;
        bool sent, aborted, disposed;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static string EscapeURL(string s) => s == null ? null : System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a header with an empty name");
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            requestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; each request can only be sent once");
            if (disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            sent = true;
            var op = new UnityWebRequestAsyncOperation();
            var ctx = SynchronizationContext.Current;
            cts = new CancellationTokenSource();
            HttpRequestMessage msg;
            try { msg = BuildMessage(); }
            catch (Exception e) { Finish(op, Result.ConnectionError, 0, null, "Cannot resolve destination host: " + e.Message); return op; }
            var token = cts.Token;
            EngineHost.BeginWork();
            Task.Run(async () =>
            {
                Action apply;
                try
                {
                    using var resp = await client.SendAsync(msg, token).ConfigureAwait(false);
                    var body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    int code = (int)resp.StatusCode;
                    apply = code >= 400
                        ? () => Finish(op, Result.ProtocolError, code, body, $"HTTP/1.1 {code} {resp.ReasonPhrase}")
                        : () => Finish(op, Result.Success, code, body, null);
                }
                catch (OperationCanceledException)
                {
                    apply = () => Finish(op, Result.ConnectionError, 0, null, aborted ? "Request aborted" : "Request timeout");
                }
                catch (Exception e)
                {
                    string m = e is HttpRequestException hre && hre.HttpRequestError == HttpRequestError.NameResolutionError
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                    apply = () => Finish(op, Result.ConnectionError, 0, null, m);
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

        void Finish(UnityWebRequestAsyncOperation op, Result r, long code, byte[] body, string err)
        {
            responseCode = code;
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
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}
