// Replacement of the game's web backend (in-memory, plain): the state it serves, loaded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend
{
    public class BackendUser
    {
        public string Id, WalletAddress, UserName, Email, ProfilePicture;
    }

    public class FriendRequest
    {
        public string RequestId, FromId, ToId;
    }

    public class BackendState
    {
        public List<BackendUser> Users = new();
        public List<string[]> Friendships = new();
        public List<FriendRequest> Requests = new();
        public List<string[]> Blocked = new(); // [blockerId, blockedId]
        public List<JsonObject> VirtualKeys = new();
        public List<JsonObject> Products = new();
        public Dictionary<string, string> Nonces = new(StringComparer.OrdinalIgnoreCase); // wallet -> nonce
        public Dictionary<string, string> Tokens = new(); // token -> user id
        public int NextRequestId = 1;

        static readonly JsonSerializerOptions Options = new() { IncludeFields = true, PropertyNameCaseInsensitive = true };

        public static BackendState Load()
        {
            string json;
            using (var s = typeof(BackendState).Assembly.GetManifestResourceStream("Backend.seed.json"))
            using (var r = new StreamReader(s)) json = r.ReadToEnd();
            var state = JsonSerializer.Deserialize<BackendState>(json, Options);
            state.NextRequestId = state.Requests.Select(q => int.TryParse(q.RequestId, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
            return state;
        }

        public BackendUser User(string id) => id == null ? null : Users.FirstOrDefault(u => u.Id == id);
        public BackendUser UserByWallet(string address) =>
            Users.FirstOrDefault(u => string.Equals(u.WalletAddress, address, StringComparison.OrdinalIgnoreCase));
        public bool AreFriends(string a, string b) => Friendships.Any(f => (f[0] == a && f[1] == b) || (f[0] == b && f[1] == a));
        public IEnumerable<string> FriendsOf(string id) =>
            Friendships.Where(f => f[0] == id || f[1] == id).Select(f => f[0] == id ? f[1] : f[0]);
        public bool IsBlocked(string blocker, string target) => Blocked.Any(b => b[0] == blocker && b[1] == target);

        public BackendUser AddUser(string wallet)
        {
            var id = (Users.Select(u => int.TryParse(u.Id, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
            var user = new BackendUser { Id = id, WalletAddress = wallet, UserName = "", Email = "", ProfilePicture = "" };
            Users.Add(user);
            return user;
        }
    }
}
