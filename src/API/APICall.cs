/*
 * Sends the game's login and friend requests and fetches pictures, turning each reply into a model
 * object or an error string for the caller's callbacks. Login calls post JSON through PostJson,
 * which builds the request, runs it under a key made of url and body, and parses the reply. Friend
 * calls go through APIHelper's friend and request helpers instead. Every failure path reaches
 * onError with text, either from ErrorMessage or as a fixed message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using API;
using APIModels;
using Proyecto26;
using UnityEngine;
using static Utilities.JsonDataUtility;

/// <summary>
/// The game's instance API client, held by GlobalGameManager. Every call goes through APIHelper's
/// request pipeline (merged pending requests, DefaultHeader, retries) to APISettings.Environment.url.
/// </summary>
public class APICall
{
    /// <summary>
    /// Friends reads the friend list; Incoming and Outgoing read pending requests in that
    /// direction.
    /// </summary>
    public enum FriendListType
    {
        Friends,
        Incoming,
        Outgoing
    }

    /// <summary>
    /// Each list call asks for page 1 with this limit.
    /// </summary>
    private const int FriendListLimit = 100;

    /// <summary>
    /// These are getters, so each call reads the server url current at that moment.
    /// </summary>
    private static string LoginChallengeURL => $"{APIHelper.Links.ServerUrl}/auth/challenge";
    private static string LoginVerifyURL => $"{APIHelper.Links.ServerUrl}/auth/verify";

    public void GetLoginChallenge(string walletAddress, string chainId, string role,
        Action<ChallengeResponse> onSuccess, Action<string> onError)
    {
        var body = new Dictionary<string, object>
        {
            {"address", walletAddress},
            {"chainId", chainId},
            {"role", role}
        };
        PostJson(LoginChallengeURL, body, onSuccess, onError);
    }

    /// <summary>
    /// A verified login keeps the token for the following calls and records the user in PlayerProperty.
    /// </summary>
    public void VerifyLogin(VerifyRequest verifyRequest, Action<VerifyResponse> onSuccess, Action<string> onError)
    {
        PostJson<VerifyResponse>(LoginVerifyURL, verifyRequest, response =>
        {
            // A reply without data or with an empty token counts as a failure even though the
            // request succeeded; the server's message is used when present.
            if (response.Data == null || string.IsNullOrEmpty(response.Data.Token))
            {
                onError?.Invoke(response.Message ?? "Login verification failed");
                return;
            }

            // The token is stored before onSuccess runs.
            APIHelper.ApiToken = response.Data.Token;
            var user = response.Data.User;
            // Player fields are written only when the reply carries a user and the manager exists.
            if (user != null && GlobalGameManager.Instance != null)
            {
                var playerProperty = GlobalGameManager.Instance.PlayerProperty;
                playerProperty.SetGameUserID(user.Id);
                playerProperty.SetWalletID(user.WalletAddress);
                playerProperty.SetPlayerName(user.UserName);
                playerProperty.SetPlayerPFP(null, user.ProfilePicture);
            }

            onSuccess?.Invoke(response);
        }, onError);
    }

    public void GetFriends(FriendListType friendListType, Action<FriendsListResponse> onSuccess, Action<string> onError)
    {
        var body = new Dictionary<string, object>
        {
            {"page", 1},
            {"limit", FriendListLimit}
        };
        var apiEndPoint = APIHelper.EndPointCollection.APIEndPoints.getUserFriends;
        // Both request types use the request endpoint and add a type: Incoming sends incoming, and
        // Outgoing sends outgoing.
        if (friendListType != FriendListType.Friends)
        {
            apiEndPoint = APIHelper.EndPointCollection.APIEndPoints.getUserFriendRequests;
            body["type"] = friendListType == FriendListType.Incoming ? "incoming" : "outgoing";
        }

        APIHelper.ExecuteAPIRequest<List<FriendsData>>(apiEndPoint, body,
            response => onSuccess?.Invoke(new FriendsListResponse { Data = response.data, Message = response.message }),
            onError, null, null, null, APIHelper.DefaultHeader);
    }

    public void SendFriendRequest(FriendRequestCreateRequest request, Action<MessageResponse> onSuccess, Action<string> onError)
    {
        APIHelper.Friends.SendFriendRequest(request.ToId, response => onSuccess?.Invoke(ToMessage(response)), onError);
    }

    public void AcceptFriendRequest(string requestId, Action<MessageResponse> onSuccess, Action<string> onError)
    {
        APIHelper.Friends.AcceptFriendRequest(requestId, response => onSuccess?.Invoke(ToMessage(response)), onError);
    }

    public void RejectFriend(string requestId, Action<MessageResponse> onSuccess, Action<string> onError)
    {
        APIHelper.Friends.RejectFriendRequest(requestId, response => onSuccess?.Invoke(ToMessage(response)), onError);
    }

    public void RemoveFriend(string friendUserId, Action<MessageResponse> onSuccess, Action<string> onError)
    {
        // The id must parse as an int: 42 goes through, while 42a or an empty string reports
        // Invalid user id and sends nothing.
        if (!int.TryParse(friendUserId, out int friendId))
        {
            onError?.Invoke($"Invalid user id: {friendUserId}");
            return;
        }

        APIHelper.Friends.Unfriend(friendId,
            response => onSuccess?.Invoke(new MessageResponse { Message = response.message }), onError);
    }

    /// <summary>
    /// WebP pictures are decoded by the WebP library; every other format by the texture loader.
    /// </summary>
    public IEnumerator LoadSpriteFromUrl(string url, Action<Sprite> onSuccess, Action<string> onError)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            onError?.Invoke("Image url is empty");
            yield break;
        }

        // The query is cut off before the extension check: photo.WEBP?size=2 gives photo.WEBP,
        // which matches ignoring case. The full url, query included, is still fetched.
        string path = url.Split('?')[0];
        if (path.EndsWith(".webp", StringComparison.OrdinalIgnoreCase))
            yield return APIHelper.GetWebpImage(url, onSuccess, onError);
        else
            yield return APIHelper.GetImage(url, onSuccess, onError);
    }

    private static MessageResponse ToMessage(APIResponse<string> response) =>
        new MessageResponse { Message = response.message };

    /// <summary>
    /// The server's message when its reply carries one, else the request's error text.
    /// </summary>
    private static string ErrorMessage(RequestException exception)
    {
        // A null exception arrives from PostJson when the request succeeded but returned no text.
        if (exception == null) return "No response";
        try
        {
            string message = DeserializeObject<MessageResponse>(exception.ServerMessage)?.Message;
            if (!string.IsNullOrEmpty(message)) return message;
        }
        catch (Exception) { }
        return exception.Message;
    }

    private static void PostJson<T>(string uri, object body, Action<T> onSuccess, Action<string> onError)
    {
        string jsonData = SerializeObject(body);
        var request = APIHelper.CreateRequestHelper(uri, "POST", jsonData, APIHelper.DefaultHeader);
        // The key joins the url and the JSON body, so two posts share a key only when both match.
        APIHelper.CreateRequest($"{uri}:{jsonData}", request, (RequestException exception, ResponseHelper response) =>
        {
            if (exception != null || response?.Text == null)
            {
                onError?.Invoke(ErrorMessage(exception));
                return;
            }

            T result;
            try
            {
                // Parsing runs inside try, so malformed JSON becomes an onError message instead of
                // an exception in the callback.
                result = DeserializeObject<T>(response.Text);
            }
            catch (Exception ex)
            {
                onError?.Invoke("Invalid JSON format\nError: " + ex.Message);
                return;
            }

            onSuccess?.Invoke(result);
        });
    }
}
