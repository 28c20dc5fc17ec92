using System;
using System.Linq;
using Backend;
using Fusion;
using Fusion.Sockets;

namespace Example
{
    /// <summary>
    /// Other players in the room: remote peers that join, chat, leave, and the connection itself.
    /// </summary>
    public static class Peers
    {
        /// <summary>A remote peer joins with the replicated profile of that backend user (the typed name, if any, as its name).</summary>
        public static void Join(string userId, string name)
        {
            var user = BackendServer.State.User(userId) ?? throw new ArgumentException($"No backend user {userId}");
            string picture = string.IsNullOrEmpty(user.ProfilePicture) ? "" : BackendServer.Url.TrimEnd('/') + user.ProfilePicture;
            FusionHost.JoinRemote(Prefabs.Player, no =>
            {
                var player = no.GetComponent<NetworkedPlayer>();
                player.UserID = user.Id;
                player.PlayerName = string.IsNullOrWhiteSpace(name) ? user.UserName : name;
                player.WalletID = user.WalletAddress;
                player.PlayerProfilePictureUrl = picture;
            });
        }

        public static void Say(string userId, string text)
        {
            var peer = Peer(userId);
            FusionHost.DeliverRpc(peer, "RPC_SendGlobalMessage", peer.InputAuthority,
                peer.InputAuthority, peer.PlayerName, peer.PlayerProfilePictureUrl.ToString(), text);
        }

        /// <summary>The peer sends to me privately, under the chat id both of us compute from our two player ids.</summary>
        public static void Whisper(string userId, string text)
        {
            var peer = Peer(userId);
            string chatId = GlobalGameManager.Instance.ChatController.GetPrivateChatIdForLocal(peer.InputAuthority);
            FusionHost.DeliverRpc(peer, "RPC_SendPrivateMessage", peer.InputAuthority,
                FusionHost.Runner.LocalPlayer, peer.InputAuthority, chatId, peer.PlayerName, text);
        }

        /// <summary>The player clicks that player's avatar: the scene hands it to the friends app's profile card.</summary>
        public static void Profile(string userId) => FriendPanelController.Instance.OnInteractionComplete(Peer(userId));

        public static void Leave(string userId) => FusionHost.LeaveRemote(Peer(userId).InputAuthority);

        /// <summary>The connection drops; the runner shuts down but its object (with the connection panel) stays.</summary>
        public static void Disconnect(string reason) =>
            FusionHost.Disconnect(Enum.Parse<NetDisconnectReason>(reason ?? nameof(NetDisconnectReason.Timeout), true), false);

        /// <summary>The next session start fails for that reason.</summary>
        public static void FailNextConnect(string reason) =>
            FusionHost.FailNextConnect(Enum.Parse<NetConnectFailedReason>(reason ?? nameof(NetConnectFailedReason.Timeout), true));

        static NetworkedPlayer Peer(string userId) =>
            UnityEngine.Object.FindObjectsByType<NetworkedPlayer>(UnityEngine.FindObjectsSortMode.None)
                .FirstOrDefault(p => !p.HasInputAuthority && p.UserID == userId)
            ?? throw new ArgumentException($"No remote player with user id {userId}");
    }
}
