/*
 * Exercises the API client against a local BackendServer, which is started on Links.ServerUrl for
 * each fact and stopped in Dispose. Every Unity log message is recorded so the facts can check
 * what was logged. Each call runs inside Idle, which drains EngineHost before returning, so
 * callbacks have fired by the time the asserts run. The facts cover login tokens and logout,
 * friend operations that change server state, shared requests with per-caller parsing and retries
 * on network failure, and endpoint URL building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using APIModels;
using Backend;
using UnityEngine;
using ValteLor;
using Xunit;
using static API.APIHelper;
using static API.APIHelper.EndPointCollection;
using static API.APIHelper.EndPointCollection.APIEndPoints;
using static ValteLor.UserData;

namespace Tests;

public class ApiTests : GameTest
{
    /// <summary>
    /// Filled by the logMessageReceived handler that the constructor subscribes.
    /// </summary>
    readonly List<string> log = new();

    public ApiTests()
    {
        EngineHost.RegisterScene("Empty", () => { });
        EngineHost.LoadFirstScene("Empty");
        BackendServer.Start(Links.ServerUrl);
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
    }

    public override void Dispose() { BackendServer.Stop(); base.Dispose(); }

    /// <summary>
    /// Runs the call and then RunUntilIdle, so any response callbacks have completed before the
    /// next line.
    /// </summary>
    static void Idle(Action call) { call(); EngineHost.RunUntilIdle(); }

    [Fact]
    public void UserCallsKeepTheIssuedTokenFillTheGivenObjectAndFailOnceLoggedOut()
    {
        var account = new AccountData();
        API.APIResponse<AccountData> login = null;
        // Login should fill the AccountData object passed in, store the account ID as the server's
        // ApiToken, and never log the quoted signature.
        Idle(() => User.Login("sig", "0xabc", new DateTime(2024, 1, 2), r => login = r, null, account));
        Assert.Same(account, login.data);
        Assert.Equal(account.accountID, BackendServer.State.Tokens[ApiToken]);
        Assert.DoesNotContain(log, m => m.Contains("\"sig\""));

        string profile = null;
        Idle(() => User.GetUserProfile("key", r => profile = r.data.accountID));
        Assert.Equal(account.accountID, profile);

        string fail = null;
        Idle(() => User.Logout("key"));
        // After logout, the same profile call reaches onFail with a 401, and the old ID is gone
        // from the server's tokens.
        Idle(() => User.GetUserProfile("key", null, e => fail = e));
        Assert.DoesNotContain(profile, BackendServer.State.Tokens.Values);
        Assert.Contains("401", fail);
    }

    [Fact]
    public void FriendCallsChangeTheBackendStateOfTheLoggedInUser()
    {
        // Logs in as server user "1" through that user's wallet address.
        Idle(() => User.Login("sig", BackendServer.State.User("1").WalletAddress, DateTime.Now));
        var api = new APICall();
        var lists = new List<string>();
        foreach (var type in new[] { APICall.FriendListType.Friends, APICall.FriendListType.Incoming, APICall.FriendListType.Outgoing })
            Idle(() => api.GetFriends(type, r => lists.Add(string.Join(",", r.Data.Select(f => f.UserId + f.RequestId + f.Profile.UserName))), null));
        // Each entry is UserId, RequestId and UserName run together; for example "31Bob" is user 3
        // with request 1, and friends have no request ID, as in "2Alice".
        Assert.Equal(new[] { "2Alice,6Dave,7Erin,8Frank,9Grace", "31Bob", "42Carol" }, lists);

        var state = BackendServer.State;
        // Adds request 9 from user 10, so RejectFriendRequest("9") has a request to remove.
        state.Requests.Add(new FriendRequest { RequestId = "9", FromId = "10", ToId = "1" });
        Idle(() =>
        {
            Friends.SendFriendRequest("5");
            Friends.AcceptFriendRequest("1");
            Friends.RejectFriendRequest("9");
            Friends.Unfriend(2);
            Friends.BlockUser(6);
        });
        Assert.Contains(state.Requests, r => r.FromId == "1" && r.ToId == "5");
        // Unfriending 2 and blocking 6 remove Alice and Dave, and accepting request 1 adds user 3
        // at the end.
        Assert.Equal(new[] { "7", "8", "9", "3" }, state.FriendsOf("1"));
        Assert.DoesNotContain(state.Requests, r => r.RequestId == "9");
        Assert.True(state.IsBlocked("1", "6"));

        string blocked = null;
        Idle(() => Friends.GetBlockUsers(1, 10, r => blocked = r.message));
        Idle(() => Friends.UnblockUser(6));
        // The message was captured before the unblock call, so it still counts user 6.
        Assert.Equal("1 blocked users found", blocked);
        Assert.False(state.IsBlocked("1", "6"));
    }

    [Fact]
    public void MergedRequestsParseEachCallersWayAndErrorsReachOnFail()
    {
        string bad = null, network = null;
        List<Dictionary<string, string>> rows = null;
        API.APIResponse<ProductsWebResponse> products = null, harbor = null;
        Idle(() =>
        {
            GetProducts(r => products = r);
            GetProducts(r => harbor = r, new ProductsWebQuery { brand = "Harbor Outfitters" });
            // The parser returns "{bad", so this caller gets an invalid JSON error through onFail.
            ExecuteAPIRequest<AccountData>(getProducts, null, null, e => bad = e, null, null, _ => "{bad");
            ExecuteAPIRequest<List<Dictionary<string, string>>>(getProducts, null, r => rows = r.data, null, null, null,
                _ => Utilities.JsonDataUtility.TSVToJson("name\tcity\r\nAlice\tRome"));
        });
        // Four calls were made, but the fact expects only two logged responses: the unfiltered
        // getProducts calls share one request, and the brand query has its own.
        Assert.Equal(2, log.Count(m => m.StartsWith("RestClient - Response")));
        Assert.Contains(products.data.data, p => p.brand == "Sample Boutique");
        Assert.All(harbor.data.data, p => Assert.Equal("Harbor Outfitters", p.brand));
        Assert.StartsWith("RestClient - Invalid JSON format", bad);
        Assert.Equal("Rome", rows.Single()["city"]);

        BackendServer.Stop();
        // With the server stopped, the call ends in onFail, and five retries are logged first.
        Idle(() => GetProducts(null, null, e => network = e));
        Assert.NotNull(network);
        Assert.Equal(5, log.Count(m => m.StartsWith("RestClient - Retry")));
    }

    [Fact]
    public void EndPointsGiveTheirUriQueryAndMethod()
    {
        Assert.Equal("", CreateQuery(null));
        // page 2 is given and limit 10 is filled in, and the space in the brand is encoded as "+".
        Assert.Equal(Links.ServerUrl + "/marketplace/product?brand=Sample+Boutique&page=2&limit=10",
            GetAPIEndPointURI(getProducts, new ProductsWebQuery { brand = "Sample Boutique", page = 2 }));
        // An empty query still yields page=1 and limit=10.
        Assert.Equal(Links.ServerUrl + "/getTickets?page=1&limit=10", GetAPIEndPointURI(getTickets, new ProductsWebQuery()));
        Assert.Equal(new[] { "GET", "PATCH", "POST" }, new[] { getProducts, userHeartbeat, getUserFriends }.Select(GetMethodType));
    }
}
