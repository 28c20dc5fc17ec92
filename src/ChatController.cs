/*
 * Maps each player's input authority to its NetworkedPlayer, filled and emptied as players
 * register, and answers lookups by PlayerRef or user id.
 */
using System.Collections.Generic;
using Fusion;

/// <summary>
/// Knows every spawned NetworkedPlayer, names private chats and shows chat bubbles over players.
/// </summary>
public class ChatController
{
    private readonly Dictionary<PlayerRef, NetworkedPlayer> players = new Dictionary<PlayerRef, NetworkedPlayer>();

    public ChatNotificationEffect ChatNotificationEffect { get; }

    public ChatController(ChatNotificationEffect chatNotificationEffect)
    {
        ChatNotificationEffect = chatNotificationEffect;
    }

    public void RegisterPlayer(NetworkedPlayer player)
    {
        // A second register for the same PlayerRef replaces the first.
        players[player.Object.InputAuthority] = player;
    }

    public void UnregisterPlayer(NetworkedPlayer player)
    {
        // Removes the entry only when it still points at this player, so a stale object leaving
        // cannot drop a newer registration.
        if (player.Object != null && players.TryGetValue(player.Object.InputAuthority, out var registered) && registered == player)
            players.Remove(player.Object.InputAuthority);
    }

    public bool TryGetPlayer(PlayerRef playerRef, out NetworkedPlayer player)
    {
        // An entry that compares equal to null counts as not found.
        return players.TryGetValue(playerRef, out player) && player != null;
    }

    public bool TryGetPlayerByUserId(string userId, out NetworkedPlayer player)
    {
        // Linear scan; the first player with a matching UserID wins.
        foreach (var registered in players.Values)
        {
            if (registered != null && registered.UserID == userId)
            {
                player = registered;
                return true;
            }
        }

        player = null;
        return false;
    }

    /// <summary>
    /// Both peers order the two player ids the same way, so they name the chat alike.
    /// </summary>
    public string GetPrivateChatIdForLocal(PlayerRef targetPlayer)
    {
        if (NetworkedPlayer.Local == null || NetworkedPlayer.Local.Object == null)
            return null;

        int localId = NetworkedPlayer.Local.Object.InputAuthority.PlayerId;
        int targetId = targetPlayer.PlayerId;
        // Example: local 7 and target 3 give private_3_7 on both sides.
        return $"private_{System.Math.Min(localId, targetId)}_{System.Math.Max(localId, targetId)}";
    }

    public void ShowChatMessageByPlayerRef(PlayerRef playerRef, string message)
    {
        if (TryGetPlayer(playerRef, out var player))
            player.ShowChatMessage(message);
    }
}
