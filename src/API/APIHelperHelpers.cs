/*
 * Builds the request bodies for the friends, blocking and user session calls, sends each through
 * ExecuteAPIRequest with DefaultHeader, and holds the URI table that GetAPIEndPointURI reads. Each
 * wrapper packs its id, page or session arguments into a dictionary that becomes the JSON body;
 * none passes a query object or a text converter. Since the merge key in ExecuteAPIRequest is the
 * endpoint, URI and body, two identical calls made while the first is in flight share one request,
 * and both callbacks run on its single response. Headers are not in that key, so a joining call's
 * own headers are never sent.
 */
using System;
using System.Collections.Generic;
using ValteLor;
using static ValteLor.UserData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Proyecto26;

namespace API
{
    public static partial class APIHelper
    {
        public static class Friends
        {
            /// <summary>
            /// The id goes out as a JSON string, while Unfriend sends its friendId as a number. The
            /// response data is read as a string; when neither the wrapped nor the bare form
            /// parses, onFail receives the invalid JSON message.
            /// </summary>
            public static void SendFriendRequest(string friendId, Action<APIResponse<string>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userFriendRequest;
                var body = new Dictionary<string, object>()
                {
                    {"friendId", friendId}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            /// <summary>
            /// Sends the id under the key requestId; RejectFriendRequest sends the same body to its
            /// own endpoint, so only the URI keeps an accept and a reject of one request apart in
            /// the merge key.
            /// </summary>
            public static void AcceptFriendRequest(string requestId, Action<APIResponse<string>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userFriendRequestAccept;
                var body = new Dictionary<string, object>()
                {
                    {"requestId", requestId}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            public static void RejectFriendRequest(string requestId, Action<APIResponse<string>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userFriendRequestReject;
                var body = new Dictionary<string, object>()
                {
                    {"requestId", requestId}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            /// <summary>
            /// page and limit travel in the JSON body of a POST, not as a query. A second call with
            /// the same page and limit while one is pending joins it; a different page, for example
            /// 2 instead of 1, changes the body and so starts its own request.
            /// </summary>
            public static void GetFriendRequests(int page = 1, int limit = 10,
                Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.getUserFriendRequests;
                var body = new Dictionary<string, object>()
                {
                    {"page", page},
                    {"limit", limit}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            public static void GetFriends(int page = 1, int limit = 10,
                Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.getUserFriends;
                var body = new Dictionary<string, object>()
                {
                    {"page", page},
                    {"limit", limit}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            /// <summary>
            /// friendId is an int here, so the body holds a number, for example {"friendId":42}.
            /// </summary>
            public static void Unfriend(int friendId, Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userUnfriend;
                var body = new Dictionary<string, object>()
                {
                    {"friendId", friendId}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            public static void GetBlockUsers(int page = 1, int limit = 10,
                Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.getUserBlockedUsers;
                var body = new Dictionary<string, object>()
                {
                    {"page", page},
                    {"limit", limit}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            /// <summary>
            /// Block and unblock send the same body shape to different URIs, so a block and an
            /// unblock of one user in flight at once stay separate requests.
            /// </summary>
            public static void BlockUser(int blockedUserId, Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userBlock;
                var body = new Dictionary<string, object>()
                {
                    {"blockedUserId", blockedUserId}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }

            public static void UnblockUser(int blockedUserId, Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userUnblock;
                var body = new Dictionary<string, object>()
                {
                    {"blockedUserId", blockedUserId}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, null, null, headers);
            }
        }

        /// <summary>
        /// ServerUrl and ServerKey read APISettings.Environment on every access, but the string
        /// fields below are computed once, at type initialization, from the ServerUrl of that
        /// moment; a later change of environment reaches the default case in GetAPIEndPointURI but
        /// not these fields.
        /// </summary>
        public static class Links
        {
            public static string ServerUrl => APISettings.Environment.url;
            public static string ServerKey => APISettings.Environment.key;

            public static string UserURL = $"{ServerUrl}/login";
            public static string LoginGameURL = $"{ServerUrl}/login/game";
            public static string UserLogoutURL = $"{ServerUrl}/user/logout";
            public static string UserStatusHeartbeatURL = $"{ServerUrl}/user/status/heartbeat";
            public static string UserGetProfile = $"{ServerUrl}/user/profile";

            public static string UserFriendRequest = $"{ServerUrl}/user/friend/request";
            public static string UserFriendRequestAccept = $"{ServerUrl}/user/friend/request/accept";
            public static string UserFriendRequestReject = $"{ServerUrl}/user/friend/request/reject";
            public static string GetUserFriendRequests = $"{ServerUrl}/user/friend/requests";
            public static string GetUserFriends = $"{ServerUrl}/user/friends";
            public static string UserUnfriend = $"{ServerUrl}/user/friend/Unfriend";

            public static string GetUserBlockUsers = $"{ServerUrl}/user/blocked";
            public static string UserBlock = $"{ServerUrl}/user/blocked/block";
            public static string UserUnblock = $"{ServerUrl}/user/blocked/unblock";

            /// <summary>
            /// These constants do not depend on the environment setting, unlike the fields above.
            /// </summary>
            public const string TicketDataGoogleSheetLink =
                "https://docs.google.com/spreadsheets/d/e/YOUR_SHEET_ID/pub?gid=0&single=true&output=tsv";

            public const string AssetURL =
                "https://assets-api.example/dev//asset/info?assetName=";

            /// <summary>
            /// Used by GetProducts, which is a GET, so its inputs must come through the query
            /// string.
            /// </summary>
            public static string GetProducts = $"{ServerUrl}/marketplace/product";

            public const string PurchaseExternalURL = "https://vr-marketplace.example/marketplace/item/?id=";
        }

        public static class User
        {
            /// <summary>
            /// Sends signature, address and timestamp as the body; the DateTime is written in
            /// whatever form SerializeObject uses. The header carries the ApiToken held before this
            /// call; when deserialization assigns the response's token property, its setter stores
            /// the value in ApiToken, so headers built afterwards carry it.
            /// </summary>
            public static void Login(string signature, string address, DateTime timestamp,
                Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null, AccountData overwriteToObject = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userLogin;
                var body = new Dictionary<string, object>
                {
                    {"signature", signature},
                    {"address", address},
                    {"timestamp", timestamp }
                };

                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, overwriteToObject, null, headers);
            }

            /// <summary>
            /// Logout, Heartbeat and GetUserProfile send the same one-field body; they differ only
            /// in URI and verb, and only Heartbeat goes out as PATCH.
            /// </summary>
            public static void Logout(string signedPrivateKey, Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null, AccountData overwriteToObject = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userLogout;
                var body = new Dictionary<string, object>()
                {
                    {"signedPrivateKey", signedPrivateKey}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, overwriteToObject, null, headers);
            }

            /// <summary>
            /// A heartbeat issued while an earlier one with the same key is still running,
            /// including during its up to five retries one second apart, joins that request instead
            /// of sending another.
            /// </summary>
            public static void Heartbeat(string signedPrivateKey, Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null, AccountData overwriteToObject = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userHeartbeat;
                var body = new Dictionary<string, object>()
                {
                    {"signedPrivateKey", signedPrivateKey}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, overwriteToObject, null, headers);
            }

            /// <summary>
            /// Goes out as a POST with a body, since GetMethodType has no case for userGetProfile.
            /// </summary>
            public static void GetUserProfile(string signedPrivateKey,
                Action<APIResponse<AccountData>> onSuccessful = null,
                Action<string> onFail = null, AccountData overwriteToObject = null)
            {
                EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.userGetProfile;
                var body = new Dictionary<string, object>()
                {
                    {"signedPrivateKey", signedPrivateKey}
                };
                var headers = DefaultHeader;
                ExecuteAPIRequest(apiEndPoint, body, onSuccessful, onFail, null, overwriteToObject, null, headers);
            }
        }
    }
}
