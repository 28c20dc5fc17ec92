using System;
using System.Collections;
using System.Collections.Generic;
using ValteLor;
using static ValteLor.UserData;
using Proyecto26;
using Thirdweb;
using UnityEngine;
using UnityEngine.Networking;
using Utilities;
using WebP;
using static Utilities.JsonDataUtility;


namespace API
{
    public static partial class APIHelper
    {
        #region Property

        /// <summary>
        /// Pending requests keyed by endpoint, URI (with its query) and JSON body; each list holds every caller waiting
        /// on that one in-flight request. The entry is removed before its callbacks run, so a
        /// callback that issues the same request again starts a fresh one.
        /// </summary>
        private static Dictionary<string, List<Action<RequestException, ResponseHelper>>>
            AllRequests { get; set; } = new Dictionary<string, List<Action<RequestException, ResponseHelper>>>();

        /// <summary>
        /// Set through APIResponse.token, so any response whose JSON carries a token field replaces
        /// it. DefaultHeader reads it each time it is built.
        /// </summary>
        public static string ApiToken;

        #endregion

        #region GetImage

        public static IEnumerator GetImage(string url, Action<Sprite> onSuccessful = null, Action<string> onFail = null)
        {
            // Create a request to download the image from the given URL; it is disposed when the coroutine ends.
            using var wr = new UnityWebRequest(url);
            // The true argument keeps the texture readable on the CPU.
            var texDl = new DownloadHandlerTexture(true);

            // Assign the DownloadHandlerTexture to the request's downloadHandler property
            wr.downloadHandler = texDl;

            // Send the request
            yield return wr.SendWebRequest();

            // Check if the request was successful
            if (wr.result == UnityWebRequest.Result.Success)
            {
                // Since the texture is created, texDl will contain it
                var texture = texDl.texture;
                // Pivot Vector2.zero puts the sprite origin at the bottom-left corner, and 1 pixel
                // per unit makes a 512-pixel-wide image 512 units wide.
                var sprite = Sprite.Create(texture, new(0, 0, texture.width, texture.height), Vector2.zero, 1f);
                onSuccessful?.Invoke(sprite);
            }
            else
            {
                // The same fixed message is sent for every network or HTTP failure; the request's
                // own error text is not passed on.
                onFail?.Invoke("Failed to load image!");
            }
        }

        public static IEnumerator GetWebpImage(string url, Action<Sprite> onSuccessful = null,
            Action<string> onFail = null)
        {
            // Download the WebP image
            using (var www = UnityWebRequest.Get(url))
            {
                // The using block disposes the request only after this coroutine resumes, so the
                // downloaded bytes remain available for decoding.
                yield return www.SendWebRequest();

                if (www.result == UnityWebRequest.Result.Success)
                {
                    // Decode the WebP image data into a Texture2D
                    var texture = www.downloadHandler.data.CreateTexture2DFromWebP(true, false, out var error);

                    // The decoded texture is only used when the library reports Error.Success; any
                    // other code is added to the failure message.
                    if (error == Error.Success)
                    {
                        var sprite = Sprite.Create(texture,
                            new(0, 0, texture.width, texture.height),
                            Vector2.zero, 1f);
                        onSuccessful?.Invoke(sprite);
                    }
                    else
                    {
                        onFail?.Invoke($"Failed to load image! {error}");
                    }
                }
                else
                {
                    onFail?.Invoke("Failed to load image!");
                }
            }
        }

        #endregion

        #region Headers

        /// <summary>
        /// A new dictionary is built on every access, so callers may change their copy freely and a
        /// later ApiToken is always picked up.
        /// </summary>
        public static Dictionary<string, string> DefaultHeader =>
            new()
            {
                {"x-api-key", APISettings.Environment.key},
                {"Content-Type", "application/json"}, {"Authorization", "Bearer " + ApiToken}
            };

        /// <summary>
        /// Only the API key is sent here, with no content type or authorization.
        /// </summary>
        public static Dictionary<string, string> PublicHeader =>
            new()
            {
                {"x-api-key", "YOUR_API_KEY"}
            };

        #endregion

        #region Requests

        /// <summary>
        /// Serializes the body, builds the request and joins any identical pending request. If
        /// overwriteToObject is given, a successful response is populated into that instance
        /// instead of a new one.
        /// </summary>
        public static void ExecuteAPIRequest<T>(EndPointCollection.APIEndPoints apiEndPoint,
            object body = null,
            Action<APIResponse<T>> onSuccessful = null, Action<string> onFail = null, object queryObject = null,
            T overwriteToObject = default, Func<string, string> convertResponseText = null,
            Dictionary<string, string> headers = null)
        {
            // With no body the JSON string is empty; the URI keeps body-less calls with different
            // queries apart, so only identical requests merge.
            var jsonData = body == null ? "" : SerializeObject(body);
            var currentRequest = CreateRequestHelper(apiEndPoint, queryObject, jsonData, headers);
            // For example, "userLogin:<uri>:{...json...}". The key holds no headers.
            var requestKey = string.Format("{0}:{1}:{2}", apiEndPoint, currentRequest.Uri, jsonData);

            void CallBack(RequestException reqException, ResponseHelper resHelper)
            {
                OnAPICallBack(
                    reqException,
                    resHelper,
                    onSuccessful,
                    onFail,
                    overwriteToObject,
                    convertResponseText
                );
            }

            // The callback closes over this caller's handlers, so callers merged into one request
            // each still get their own parsing and overwrite object.
            CreateRequest(requestKey, currentRequest, CallBack);
        }

        private static void OnAPICallBack<T>(RequestException reqException, ResponseHelper resHelper,
            Action<APIResponse<T>> onSuccessful, Action<string> onFail,
            T overwriteToObject, Func<string, string> convertResponseText)
        {
            // Tries the envelope shape first, then the bare T shape. Any exception from TryDefault
            // escapes to the outer catch and becomes an onFail call.
            void TryParsing(string jsonData)
            {
                try
                {
                    var res = DeserializeObject<APIResponse<T>>(jsonData);
                    if (res.isSuccessful)
                    {
                        if (overwriteToObject != null)
                        {
                            // Replaces the parsed envelope so the caller's instance receives the
                            // fields; PopulateObject then fills both envelope and data from the
                            // same JSON.
                            res = new(overwriteToObject);
                            PopulateObject(jsonData, res);
                        }

                        onSuccessful?.Invoke(res);
                    }
                    else
                    {
                        // A response with isSuccessful false is parsed again as a bare T; it only
                        // fails if that gives null or default.
                        TryDefault();
                    }
                }
                catch (Exception)
                {
                    // The envelope parse failed or onSuccessful threw; either way the text is
                    // tried as a bare T. If onSuccessful throws, it can therefore be called a
                    // second time.
                    TryDefault();
                }

                return;

                void TryDefault()
                {
                    APIResponse<T> res = new(DeserializeObject<T>(jsonData));
                    // For value types a legitimate zero or false payload counts as default and is
                    // rejected here.
                    if (res.data == null || res.data.Equals(default(T)))
                    {
                        throw new Exception($"Data is null or default");
                    }

                    onSuccessful?.Invoke(res);
                }
            }

            void TryFail(string error)
            {
                onFail?.Invoke(error);
            }
            
            // A transport-level success with no body data goes to onFail with a null message.
            if (reqException == null && resHelper.Data !=null)
            {
                try
                {
                    TryParsing(convertResponseText == null ? resHelper.Text : convertResponseText(resHelper.Text));
                }
                catch (Exception ex)
                {
                    TryFail("RestClient - Invalid JSON format\nError: " + ex.Message);
                }
            }
            else
            {
                TryFail(reqException == null ? null : reqException.Message);
            }

            // Runs after every response, so default params set anywhere else in RestClient are
            // cleared once any call through here completes.
            RestClient.ClearDefaultParams();
        }

        /// <summary>
        /// Only the first caller for a key starts the watch that gets logged; the watches of merged
        /// callers are never read.
        /// </summary>
        public static void CreateRequest(string requestKey, RequestHelper currentRequest,
            Action<RequestException, ResponseHelper> callback)
        {
            var startWatch = new System.Diagnostics.Stopwatch();
            startWatch.Start();
            
            if (AllRequests.ContainsKey(requestKey))
            {
                // A duplicate is attached to the pending request and sends nothing; its callback
                // runs when the first request's response arrives.
                AllRequests[requestKey].Add(callback);
                return;
            }

            AllRequests[requestKey] = new()
            {
                callback
            };

            RestClient.Request(currentRequest, (reqException, resHelper) =>
            {
                // Callbacks are captured and the key removed before they are invoked, so a
                // re-entrant request with the same key is not attached to this finished one.
                var callbacks = AllRequests[requestKey];
                AllRequests.Remove(requestKey);
                for (int i = 0; i < callbacks.Count; i++)
                {
                    callbacks[i]?.Invoke(reqException, resHelper);
                }
                
                startWatch.StopWatch(currentRequest.Uri);
            });

            // The key holds the request body, so only the URI is logged.
            Debug.Log($"RestClient - Url: {currentRequest.Uri}");
        }

        public static RequestHelper CreateRequestHelper(EndPointCollection.APIEndPoints apiEndPoint,
            object queryObject = null, string jsonData = null, Dictionary<string, string> headers = null)
        {
            return CreateRequestHelper(EndPointCollection.GetAPIEndPointURI(apiEndPoint, queryObject),
                EndPointCollection.GetMethodType(apiEndPoint), jsonData, headers);
        }

        /// <summary>
        /// Every request is retried up to 5 times, 1 second apart. Because
        /// RetryCallbackOnlyOnNetworkErrors is false, HTTP errors are retried as well, so a
        /// non-idempotent POST may reach the server more than once.
        /// </summary>
        public static RequestHelper CreateRequestHelper(string uri, string method, string jsonData = "",
            Dictionary<string, string> headers = null) =>
            new()
            {
                Uri = uri,
                Method = method,
                Retries = 5,
                RetryCallbackOnlyOnNetworkErrors = false,
                RetrySecondsDelay = 1,
                EnableDebug = true,
                BodyString = jsonData,
                Headers = headers
            };

        /// <summary>
        /// Turns the public fields of queryObject into "?a=1&amp;b=2". Null or empty values are
        /// dropped, and null, empty or all-empty objects give "". Values are URL-escaped but keys
        /// are not.
        /// </summary>
        public static string CreateQuery(object queryObject)
        {
            // Convert the object to a Dictionary<string, string>
            var queryDictionary = queryObject?.ConvertToDictionary();

            // If the dictionary is null or empty, return an empty string
            if (queryDictionary == null || queryDictionary.Count == 0)
            {
                return "";
            }

            // Use a StringBuilder for efficient string concatenation
            var queryBuilder = new System.Text.StringBuilder();
            // If every value is empty, TrimEnd leaves just "?".
            queryBuilder.Append("?");

            // Iterate through the dictionary and append each key-value pair to the query string
            foreach (var kvp in queryDictionary)
            {
                // Check for null or empty values and append only if not empty
                if (!string.IsNullOrEmpty(kvp.Value))
                {
                    queryBuilder.Append($"{kvp.Key}={UnityWebRequest.EscapeURL(kvp.Value)}&");
                }
            }

            // Trim the '&' character at the end of the query string
            string queryString = queryBuilder.ToString().TrimEnd('&');

            return queryString;
        }

        #endregion
    }

    [Serializable]
    public class APIResponse<DataType>
    {
        public string message;
        public DataType data;

        public string token
        {
            get => APIHelper.ApiToken;
            set => APIHelper.ApiToken = value;
        }

        /// <summary>
        /// Defaults to true, so a JSON envelope without this field counts as success.
        /// </summary>
        public bool isSuccessful = true;

        public APIResponse(DataType initialData)
        {
            this.data = initialData;
        }
    }

    // OBJECT DICTIONARY
    public static class ObjectToDictionary
    {
        /// <summary>
        /// Reads public instance fields only; properties are ignored. Values are formatted in the
        /// invariant culture. A null object gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> ConvertToDictionary(this object obj)
        {
            // Create a new Dictionary<string, string>
            Dictionary<string, string> dictionaryData = new();

            if (obj == null)
            {
                return dictionaryData;
            }

            // Use reflection to retrieve fields and their names
            foreach (System.Reflection.FieldInfo field in obj.GetType().GetFields())
            {
                // Get the value of the field
                object value = field.GetValue(obj);

                // Check if the value is not null before adding it to the dictionary
                if (value != null)
                {
                    // Add the field name and its value to the dictionary as strings
                    dictionaryData[field.Name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return dictionaryData;
        }
    }

    public static class StopWatchExtension
    {
        public static void StopWatch(this System.Diagnostics.Stopwatch stopwatch, string request)
        {
            var format = "<color=orange>[API]</color>: Request[{2}] Elapsed time: <color={0}> {1} ms </color>";
            TimeSpan elapsed = stopwatch.Elapsed;
            string color = "green";
            
            // Requests over 10 seconds are logged in red.
            if(elapsed.TotalSeconds > 10)
            {
                color = "red";
            }

            Debug.Log(string.Format(format, color, elapsed.TotalMilliseconds.ToString(), request));
            // Elapsed is read before Stop, so the logged time includes the time spent in the
            // response callbacks.
            stopwatch.Stop();
        }
    }
}
