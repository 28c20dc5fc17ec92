// Stand-in for Proyecto26's RestClient for Unity (a REST helper): runs each request as a coroutine over the UnityWebRequest stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Proyecto26
{
    public class RequestHelper
    {
        Dictionary<string, string> headers;
        public string Uri { get; set; }
        public string Method { get; set; }
        public string BodyString { get; set; }
        public int Retries { get; set; }
        public float RetrySecondsDelay { get; set; }
        public bool RetryCallbackOnlyOnNetworkErrors { get; set; } = true;
        public bool EnableDebug { get; set; }
        public Dictionary<string, string> Headers { get => headers ??= new Dictionary<string, string>(); set => headers = value; }
    }

    public class ResponseHelper
    {
        public byte[] Data { get; }
        public string Text { get; }
        public ResponseHelper(UnityWebRequest request)
        {
            Data = request.downloadHandler?.data;
            try { Text = request.downloadHandler?.text; } catch (NotSupportedException) { }
        }
        public override string ToString() => Text;
    }

    public class RequestException : Exception
    {
        public string ServerMessage { get; }
        public RequestException(string message, bool isHttpError, bool isNetworkError, long statusCode, string response) : base(message)
        { ServerMessage = response; }
    }

    public class RestClientRunner : MonoBehaviour { }

    public static class RestClient
    {
        static RestClientRunner runner;
        static Dictionary<string, string> defaultParams;
        public static Dictionary<string, string> DefaultRequestParams { get => defaultParams ??= new Dictionary<string, string>(); set => defaultParams = value; }
        public static void ClearDefaultParams() => DefaultRequestParams.Clear();

        static RestClientRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    var go = new GameObject("RestClient") { hideFlags = HideFlags.HideAndDontSave };
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<RestClientRunner>();
                }
                return runner;
            }
        }

        public static void Request(RequestHelper options, Action<RequestException, ResponseHelper> callback) => Runner.StartCoroutine(Send(options, callback));

        static UnityWebRequest Create(RequestHelper o)
        {
            var query = DefaultRequestParams.GroupBy(p => p.Key).Select(g => g.Key + "=" + UnityWebRequest.EscapeURL(g.Last().Value ?? "")).ToList();
            string uri = o.Uri;
            if (query.Count > 0) uri += (uri.Contains("?") ? "&" : "?") + string.Join("&", query);
            var req = new UnityWebRequest(uri, o.Method ?? UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
            if (!string.IsNullOrEmpty(o.BodyString)) req.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(o.BodyString)) { contentType = "application/json" };
            foreach (var h in o.Headers) req.SetRequestHeader(h.Key, h.Value ?? "");
            return req;
        }

        static RequestException Error(RequestHelper o, UnityWebRequest r)
        {
            string text = null;
            try { text = r.downloadHandler?.text; } catch (NotSupportedException) { }
            return new RequestException(r.error, r.isHttpError, r.isNetworkError, r.responseCode, text);
        }

        static void Log(RequestHelper o, object message, bool isError)
        {
            if (!o.EnableDebug) return;
            if (isError) Debug.LogError(message); else Debug.Log(message);
        }

        static IEnumerator Send(RequestHelper o, Action<RequestException, ResponseHelper> callback)
        {
            int retries = 0;
            while (true)
            {
                using (var req = Create(o))
                {
                    yield return req.SendWebRequest();
                    var response = new ResponseHelper(req);
                    if (req.result == UnityWebRequest.Result.Success)
                    {
                        string text = response.Text ?? "";
                        if (text.Length > 300) text = text.Substring(0, 300) + "...";
                        Log(o, $"RestClient - Response\nUrl: {o.Uri}\nMethod: {req.method}\nStatus: {req.responseCode}\nResponse: {text}", false);
                        callback?.Invoke(null, response);
                        yield break;
                    }
                    // The retry test follows RestClient, but no retry callback runs before each
                    // retry, because these options carry none.
                    if (retries < o.Retries && (!o.RetryCallbackOnlyOnNetworkErrors || req.isNetworkError))
                    {
                        EngineHost.BeginWork();
                        try { yield return new WaitForSeconds(o.RetrySecondsDelay); }
                        finally { EngineHost.EndWork(); }
                        retries++;
                        Log(o, $"RestClient - Retry Request\nUrl: {o.Uri}\nMethod: {req.method}", false);
                        continue;
                    }
                    var final = Error(o, req);
                    Log(o, final, true);
                    callback?.Invoke(final, response);
                    yield break;
                }
            }
        }
    }
}
