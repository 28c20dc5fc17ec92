// Replacement of the game's web backend (in-memory, plain): friends, friend requests and blocking of the bearer's user.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System.Text.Json.Nodes;

namespace Backend
{
    public static partial class BackendServer
    {
        static object FriendItem(HttpContext c, string userId, string requestId)
        {
            var u = State.User(userId);
            return new { userId, requestId, profile = new { userName = u?.UserName ?? "", profilePicture = Abs(c, u?.ProfilePicture) } };
        }

        static IResult Page(HttpContext c, JsonObject body, List<(string user, string request)> items, string what)
        {
            int page = Int(Str(body, "page"), 1), limit = Int(Str(body, "limit"), 10);
            var data = items.Skip((page - 1) * limit).Take(limit).Select(i => FriendItem(c, i.user, i.request)).ToList();
            return Ok(data, $"{items.Count} {what} found");
        }

        static void MapFriends(WebApplication a)
        {
            a.MapPost("/user/friend/request", async (HttpContext c) =>
            {
                var to = Str(await Body(c), "friendId", "toId");
                lock (State)
                {
                    var me = Me(c);
                    if (string.IsNullOrEmpty(to)) return Fail(400, "friendId is required");
                    if (State.User(to) == null) return Fail(404, "User not found");
                    if (to == me) return Fail(400, "You cannot send a friend request to yourself");
                    if (State.AreFriends(me, to)) return Fail(400, "You are already friends with this user");
                    if (State.IsBlocked(me, to) || State.IsBlocked(to, me)) return Fail(400, "You cannot send a friend request to this user");
                    if (State.Requests.Any(r => r.FromId == me && r.ToId == to)) return Fail(400, "Friend request already sent");
                    if (State.Requests.Any(r => r.FromId == to && r.ToId == me)) return Fail(400, "This user already sent you a friend request");
                    State.Requests.Add(new FriendRequest { RequestId = (State.NextRequestId++).ToString(), FromId = me, ToId = to });
                    return Ok("Friend request sent", "Friend request sent");
                }
            });
            a.MapPost("/user/friend/request/accept", async (HttpContext c) => { return Answer(c, Str(await Body(c), "requestId"), true); });
            a.MapPost("/user/friend/request/reject", async (HttpContext c) => { return Answer(c, Str(await Body(c), "requestId"), false); });
            a.MapPost("/user/friend/requests", async (HttpContext c) =>
            {
                var body = await Body(c);
                var outgoing = string.Equals(Str(body, "type"), "outgoing", System.StringComparison.OrdinalIgnoreCase);
                lock (State)
                {
                    var me = Me(c);
                    var items = State.Requests.Where(r => outgoing ? r.FromId == me : r.ToId == me)
                        .Select(r => (outgoing ? r.ToId : r.FromId, r.RequestId)).ToList();
                    return Page(c, body, items, outgoing ? "outgoing friend requests" : "incoming friend requests");
                }
            });
            a.MapPost("/user/friends", async (HttpContext c) =>
            {
                var body = await Body(c);
                lock (State) return Page(c, body, State.FriendsOf(Me(c)).Select(f => (f, (string)null)).ToList(), "friends");
            });
            a.MapPost("/user/friend/Unfriend", async (HttpContext c) =>
            {
                var friend = Str(await Body(c), "friendId");
                lock (State)
                {
                    var me = Me(c);
                    if (!State.AreFriends(me, friend)) return Fail(400, "This user is not your friend");
                    State.Friendships.RemoveAll(f => (f[0] == me && f[1] == friend) || (f[0] == friend && f[1] == me));
                    return Ok(Account(c, State.User(me)), "Friend removed");
                }
            });
            a.MapPost("/user/blocked", async (HttpContext c) =>
            {
                await Body(c);
                lock (State)
                {
                    var me = Me(c);
                    return Ok(Account(c, State.User(me)), $"{State.Blocked.Count(b => b[0] == me)} blocked users found");
                }
            });
            a.MapPost("/user/blocked/block", async (HttpContext c) => { return Block(c, Str(await Body(c), "blockedUserId"), true); });
            a.MapPost("/user/blocked/unblock", async (HttpContext c) => { return Block(c, Str(await Body(c), "blockedUserId"), false); });
        }

        static IResult Answer(HttpContext c, string requestId, bool accept)
        {
            lock (State)
            {
                var me = Me(c);
                var r = State.Requests.FirstOrDefault(q => q.RequestId == requestId);
                if (r == null) return Fail(404, "Friend request not found");
                if (r.ToId != me) return Fail(403, "Only the receiver can answer this friend request");
                State.Requests.Remove(r);
                if (!accept) return Ok("Friend request rejected", "Friend request rejected");
                if (!State.AreFriends(r.FromId, r.ToId)) State.Friendships.Add(new[] { r.FromId, r.ToId });
                return Ok("Friend request accepted", "Friend request accepted");
            }
        }

        static IResult Block(HttpContext c, string target, bool block)
        {
            lock (State)
            {
                var me = Me(c);
                if (State.User(target) == null) return Fail(404, "User not found");
                if (target == me) return Fail(400, "You cannot block yourself");
                if (State.IsBlocked(me, target) == block) return Fail(400, block ? "User is already blocked" : "User is not blocked");
                if (block)
                {
                    State.Blocked.Add(new[] { me, target });
                    State.Friendships.RemoveAll(f => (f[0] == me && f[1] == target) || (f[0] == target && f[1] == me));
                    State.Requests.RemoveAll(r => (r.FromId == me && r.ToId == target) || (r.FromId == target && r.ToId == me));
                }
                else State.Blocked.RemoveAll(b => b[0] == me && b[1] == target);
                return Ok(Account(c, State.User(me)), block ? "User blocked" : "User unblocked");
            }
        }
    }
}
